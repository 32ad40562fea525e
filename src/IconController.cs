/*
 * Drives one party slot's front and rear battle icon plates and swaps the two characters when the
 * player drags between them. Start finds both plates, gives each one a drag-drop item whose
 * partner is the other plate, adds a plate input controller to each, and adds a charge gauge.
 * SettingIcon then runs a coroutine that waits for that setup, labels the front plate, and fills
 * the rear plate or marks it empty. Update gates dragging each frame. While the quest's
 * change_icon_controller names the slot that is swapping, Update holds the other slots in a
 * waiting state.
 */
using UnityEngine;
using System.Collections;
using System;

public class IconController :  MonoBehaviour{
	/// <summary>
	/// Method name handed to each drag-drop item; the IconPlateController added to each plate
	/// defines a method with this name.
	/// </summary>
	static readonly string m_dragDropMethod_name = "CallChangePlayer";

	/// <summary>
	/// References to one plate's child parts, filled in by SetIconInfo.
	/// </summary>
	[Serializable]
	public class IconInfo
	{
		#region Component Info

		public Transform plate;
		public Transform character_icon;
		public Transform hp_gauge;
		public Transform type_icon;
		public Collider icon_collider;

		public ECC_DragDropItem DragDropItem;

		public UITexture character_texture;
		public UISprite character_sprite;
		public UISprite label_sprite;
		public UILabel label_skill_cost;

		#endregion

		#region Status Info

		/// <summary>
		/// Set once SetIconInfo has filled this entry; the SetChangeIcon coroutine waits for it on
		/// both plates.
		/// </summary>
		public bool is_ready = false;

		/// <summary>
		/// On the rear entry, false means the slot has no rear guard; Update and ChangeIconSprite
		/// then return immediately.
		/// </summary>
		public bool is_needed = false;
		#endregion
	}

	/// <summary>
	/// Character behind the front plate; its deckindex identifies the slot in ChangePlayer,
	/// ChangeCurrentPlayer and ChangeIconSprite.
	/// </summary>
	public CharacterSetting chara_setting {
		set { 
				m_chara = value;
		}
		get { return m_chara; }
	}

	#region Variables

	private ParameterChargeGauge m_ParameterChargeGauge;
	private StatusController m_StatusController;
	private IconInfo m_front_icon_info = new IconInfo ();
	private IconInfo m_rear_icon_info = new IconInfo ();
						
	private CharacterSetting m_chara;

	private bool m_Debug_Change = false;
	/// <summary>
	/// True after this slot has reacted to a swap that started somewhere, until the quest's
	/// change_icon_controller is cleared again.
	/// </summary>
	private bool m_Change_State = false;

	/// <summary>
	/// Change status child; the coroutine attaches the charge gauge to it.
	/// </summary>
	private Transform m_change_status;
	/// <summary>
	/// Change gauge child that carries the ParameterChargeGauge added in Start.
	/// </summary>
	private Transform m_change_base;

	#endregion

	void Start () {
		#region Attach Component

		m_front_icon_info.plate = transform.FindChild (PrefabPath.front_plate);
		m_rear_icon_info.plate = transform.FindChild (PrefabPath.rear_plate);

		SetIconInfo (m_front_icon_info, true);
		SetIconInfo (m_rear_icon_info, false);

		// Both SetIconInfo calls must run first because each partner link reads the other plate's
		// DragDropItem, which SetIconInfo creates.
		SetDragDropItemComponent (m_front_icon_info, m_rear_icon_info);
		SetDragDropItemComponent (m_rear_icon_info, m_front_icon_info);

		// StatusController is expected on this same object; most methods here call it directly.
		m_StatusController = gameObject.GetComponent<StatusController> ();

		m_change_base = gameObject.transform.FindChild (PrefabPath.change_gauge);
		m_ParameterChargeGauge = m_change_base.gameObject.AddComponent<ParameterChargeGauge> ();

		m_change_status = transform.FindChild (PrefabPath.change_status);
		
		#endregion
	}

	void Update () {
		// A slot with no rear guard has nothing to swap, so the whole update is skipped.
		if (!m_rear_icon_info.is_needed)
		{
			return;
		}

		// Dragging is disabled while a skill dialog is using a skill, the quest is changing a dead
		// player, or the field is being dragged; otherwise it is re-enabled every frame.
		if((SystemBase<SkillDialogController>.Instance!=null && SystemBase<SkillDialogController>.Instance.use_skill)
		   || (LocationEntityBase<Quest>.getInstance()!=null && LocationEntityBase<Quest>.getInstance().isDeathChangePlayer)
			|| (FieldInterface.getInstance()!=null && FieldInterface.getInstance().isDraging)
		  )
		{
			ChangeDragDropComponentEnabled(false);
		}
		else
		{
			ChangeDragDropComponentEnabled(true);
		}

		// Entered once when a swap starts anywhere. Slots other than the swapping one are set
		// waiting and not possible, and this slot's charge gauge display is turned off.
		if (LocationEntityBase<Quest>.getInstance () != null && LocationEntityBase<Quest>.getInstance ().change_icon_controller != null && !m_Change_State) {

			if(!LocationEntityBase<Quest>.getInstance().change_icon_controller.Equals(this))
			{
				ChangeDragDropWait(true);
				ChangeDragDropPossible(false);
			}

			m_StatusController.CallChargeGaugeNonActive();

			m_Change_State = true;

		}

		// While the swap is still in progress, the rest of Update is skipped. Once
		// change_icon_controller is cleared, swapping is allowed again and the rear's availability
		// follows the gauge.
		if (m_Change_State) {

			if (LocationEntityBase<Quest>.getInstance ().change_icon_controller == null) {

				ChangeDragDropPossible (true);
				m_StatusController.CallRearChangePossible (m_ParameterChargeGauge.EnabldChange ());

				m_Change_State = false;

			} else {

				return;
			}

		}

		if (m_ParameterChargeGauge != null) {

			// A full gauge releases the waiting state so the plates can be dragged again.
			if (m_ParameterChargeGauge.EnabldChange ()) {

				ChangeDragDropWait (false);
			}
		}
	}


	/// <summary>
	/// Adds the drag-drop item and plate controller to the plate and caches its child parts; each
	/// path lookup is used directly, so every listed child must exist under the plate.
	/// </summary>
	private void SetIconInfo(IconInfo icon_info, bool is_front)
	{
		icon_info.DragDropItem = icon_info.plate.gameObject.AddComponent<ECC_DragDropItem> ();
		icon_info.icon_collider = icon_info.plate.GetComponent<Collider> ();

		icon_info.label_sprite = icon_info.plate.FindChild (PrefabPath.name_string).GetComponent<UISprite> ();
		icon_info.label_skill_cost = icon_info.plate.FindChild (PrefabPath.skill_cost).GetComponent<UILabel> ();

		icon_info.character_icon = icon_info.plate.FindChild (PrefabPath.chr_icon);
		icon_info.character_sprite =  icon_info.character_icon.GetComponent<UISprite> ();
		// The texture is looked up on the same object as the character sprite.
		icon_info.character_texture =  icon_info.character_sprite.GetComponent<UITexture> ();

		icon_info.hp_gauge = icon_info.plate.FindChild (PrefabPath.gauge_hp);
		icon_info.type_icon = icon_info.plate.FindChild (PrefabPath.type_icon);

		icon_info.plate.gameObject.AddComponent<IconPlateController>().SetIconController (this, is_front);

		icon_info.is_needed = true;
		icon_info.is_ready = true;
		
	}

	/// <summary>
	/// Current and default grids are both set to the plate's parent grid, and the partner is the
	/// other plate's item, so the two items point at each other.
	/// </summary>
	private void SetDragDropItemComponent(IconInfo icon_info, IconInfo partner_icon_info)
	{
		icon_info.DragDropItem.mGrid_Current = icon_info.plate.GetComponentInParent<UIGrid> ();
		icon_info.DragDropItem.mGrid_Default = icon_info.plate.GetComponentInParent<UIGrid> ();
		icon_info.DragDropItem.mItem_Partner = partner_icon_info.DragDropItem;


		SetDragDropItemInfo (icon_info.DragDropItem);
	}

	public void SettingIcon()
	{
		StartCoroutine (SetChangeIcon ());
	}
	
	/// <summary>
	/// The first drag pauses the battle and clears selection. Release resumes the battle, restores
	/// selection only if the item was waiting, and puts both plates back into waiting and not-ended
	/// states. ChangeDragDropProcessEnd also clears the quest's swap owner when that owner is this
	/// slot.
	/// </summary>
	private void SetDragDropItemInfo(ECC_DragDropItem item)
	{
		Action First_Action = () => {

			Debug.Log("************* First Drag");

			APEvent_QuestMainMenu.Change_BattlePause_Set();
			m_StatusController.CallCheckSelect(false);
			
		};

		Action Release_Action = () => {

			Debug.Log("************* Drag Release");

			APEvent_QuestMainMenu.Change_BattlePause_Release();

			if(item.mChange_Wait)
				m_StatusController.CallCheckSelect(true);

			ChangeDragDropWait(true);
			ChangeDragDropProcessEnd(false);		
		

		};

		item.SetMethodByDragDrop (m_dragDropMethod_name);
		item.SetDragDropFirstAction (First_Action);
		item.SetDragDropReleaseAction (Release_Action);

		// The swipe distance that counts as a swap comes from the developer battle settings.
		item.mChange_Distance = DevelopPlayerSettings.instance.battleOtherSetting.Change_Judge_Swipe_Rate;
		item.mAnimateSmoothly_Release = true;
	}


	/// <summary>
	/// キャラクターの先頭と後方アイコンにドラッグ操作による
	/// キャラクター入れ替えが適用されるかどうかを、任意の値に設定する
	/// </summary>
	private void ChangeDragDropComponentEnabled(bool is_enabeld)
	{
		m_front_icon_info.DragDropItem.enabled = is_enabeld;
		m_rear_icon_info.DragDropItem.enabled = is_enabeld;
	}

	/// <summary>
	/// Applies the same flag to both plates; each setter below likewise keeps the front and rear
	/// items in step.
	/// </summary>
	private void ChangeDragDropPossible(bool is_possible)
	{
		m_front_icon_info.DragDropItem.SetPossibleToChange (is_possible);
		m_rear_icon_info.DragDropItem.SetPossibleToChange (is_possible);
	}
	
	public void ChangeDragDropWait(bool is_wait)
	{
		m_front_icon_info.DragDropItem.SetChangeWait (is_wait);
		m_rear_icon_info.DragDropItem.SetChangeWait (is_wait);
	}
	
	/// <summary>
	/// After marking both plates, releases the quest's swap owner if it is this slot and reports
	/// the rear as unavailable; every slot's Update watches for that owner becoming null.
	/// </summary>
	public void ChangeDragDropProcessEnd(bool is_end)
	{
		m_front_icon_info.DragDropItem.SetChangeEnd (is_end);
		m_rear_icon_info.DragDropItem.SetChangeEnd (is_end);

		if (LocationEntityBase<Quest> .getInstance ().change_icon_controller != null && LocationEntityBase<Quest> .getInstance ().change_icon_controller.Equals (this)) {

			LocationEntityBase<Quest>.getInstance().change_icon_controller = null;
			m_StatusController.CallRearChangePossible(false);
			
		}	
	}
	
	
	IEnumerator SetChangeIcon()
	{
		while(true)
		{
			// Polls each frame until Start has filled both plates and the gauge and status
			// controller exist.
			if(m_front_icon_info.is_ready && m_rear_icon_info.is_ready &&
			   m_ParameterChargeGauge != null &&
			   m_StatusController!=null)
				break;
			yield return true;
		}
		
		// The slot key is the text after the first '0' in the object name, so a name such as
		// Icon01 gives 1; it selects the label sprite and the skill cost.
		string own_name = name.Split('0')[1];
		
		m_front_icon_info.label_sprite.spriteName = BattleDefine.GetIconSpriteListName(own_name);
		m_front_icon_info.label_skill_cost.text = LocationEntityBase<Quest>.getInstance().getIconContainer(own_name).core.skill_cost.ToString ();

		int toNumber; 
		// Without a surviving rear guard, the rear is marked empty and is_needed turns off, which
		// ends the coroutine and makes Update return early from then on.
		if(!ObjectPlayer.IsSurvivalOfRearGuard(out toNumber,own_name))
		{
			m_StatusController.CallRearEmpty();
			m_rear_icon_info.is_needed = false;
			yield break;	
		}
		
		// Otherwise the rear is entered, and the pair starts possible but waiting until the gauge
		// fills.
		m_StatusController.CallRearEntry();
		ChangeDragDropPossible (true);
		ChangeDragDropWait (true);		
		m_rear_icon_info.is_needed = true;
		
		// Waits at least one frame, and then until the change status child is found, before
		// attaching the gauge to it.
		while (true) {
			yield return true;
			if (m_change_status != null) {
				m_ParameterChargeGauge.Attach (m_change_status.gameObject, m_StatusController);
				break;
			}
		}
		
		// toNumber, written by IsSurvivalOfRearGuard, names the rear character; passing true makes
		// ChangeRearIcon use LoadChangeChara.
		ChangeRearIcon (toNumber.ToString(),true);

	}

	
	/// <summary>
	/// Switches the field's active player to this slot's character, but only when menu and field
	/// input are both on, no attack is running, and a field with a target player exists.
	/// </summary>
	public void ChangeCurrentPlayer()
	{
		if(!LocationEntityBase<QuestMainMenu>.getInstance().menuInput ||
		   !LocationEntityBase<QuestMainMenu>.getInstance().fieldInput ||
		   LocationEntityBase<QuestMainMenu>.getInstance().isAttack ||
		   FieldInterface.getInstance()==null ||
		   FieldInterface.TargetPlayer == null
		   )return;
		FieldInterface.ChangePlayer(m_chara.deckindex, true,false);
	}

	/// <summary>
	/// Starts a front/rear swap. Each refusal ends the drag and shows the same navigation message.
	/// The refusals are: gauge not full, no surviving rear guard, no active character named by
	/// deckindex, or that character frozen or not alive.
	/// </summary>
	public void ChangePlayer()
	{

		
		if(!m_ParameterChargeGauge.EnabldChange ())
		{
			ChangeDragDropProcessEnd(true);
			SystemBase<BattleNavigationController>.Instance.AddMessage("DNTCNG");
			return;
		}

		int toNumber; 

		if(!ObjectPlayer.IsSurvivalOfRearGuard(out toNumber,m_chara.deckindex))
		{
			ChangeDragDropProcessEnd(true);
			SystemBase<BattleNavigationController>.Instance.AddMessage("DNTCNG");
			return;
		}

		GameObject obj = null;
		// The active character is matched by object name against the deckindex.
		foreach( GameObject o in ObjectPlayer.GetActiveCharacters())
		{
			if(o.name.Equals(m_chara.deckindex))
			{
				obj = o;
				break;
			}
		}
		if(obj == null)
		{
			ChangeDragDropProcessEnd(true);
			SystemBase<BattleNavigationController>.Instance.AddMessage("DNTCNG");
			return;
		}
		CharacterCore chara_core = ObjectCharacterTemp.GetTemp<CharacterCore> (obj);
		if (chara_core.IsAbnormalStatus (AbnormalStatusDefine.eType.FREEZE) || !chara_core.GaugeController.isAlive() ) {
			ChangeDragDropProcessEnd(true);
			SystemBase<BattleNavigationController>.Instance.AddMessage("DNTCNG");
			return;
		}

		m_StatusController.CallShift (true);

		// Recording this slot as the swap owner makes the other slots' Update hold their plates
		// until ChangeDragDropProcessEnd clears it.
		LocationEntityBase<Quest>.getInstance().change_icon_controller = this;
		LocationEntityBase<Quest> .getInstance ().ChangePlayerNonPlayerCharacter(chara_core);
		m_ParameterChargeGauge.InitilizeChargeGauge ();
		m_StatusController.CallRearChangePossible (false);
		
		SystemBase<AudioManager2>.Instance.ReqSE (AudioClipsetting.CallSE.se_SkillSlash.ToString ());
	}

    #region 値初期化



	/// <summary>
	/// Refreshes both plates after the slot's characters change. With is_continue false and no
	/// surviving rear guard, the rear is tinted dead. With is_continue true, both plates are tinted
	/// alive. Otherwise the tints stay as they are.
	/// </summary>
	public void ChangeIconSprite ( bool is_continue )
	{
		if(!m_rear_icon_info.is_needed)return;
		
		int toNumber;

		if(!ObjectPlayer.IsSurvivalOfRearGuard(out toNumber,m_chara.deckindex) && !is_continue)
		{
			ChangeIconSpriteDead();
		}
		else if(is_continue)
		{
			ChangeIconFrontSpriteAlive();
			ChangeIconRearSpriteAlive();
		}
		
		m_front_icon_info .label_sprite .spriteName = BattleDefine.GetIconSpriteListName(m_chara.deckindex);
		// The texture is fetched only when not cached yet; the same check precedes each tint
		// below.
		if( m_front_icon_info.character_texture == null)
			m_front_icon_info .character_texture = m_front_icon_info.character_sprite  .GetComponent<UITexture> ();

		m_front_icon_info.label_skill_cost.text = LocationEntityBase<Quest>.getInstance().getIconContainer(m_chara.deckindex).core.skill_cost.ToString ();
				
		// toNumber holds whatever IsSurvivalOfRearGuard wrote, including the case where no rear
		// guard survives.
		ChangeRearIcon (toNumber.ToString(),false);
	}
	
	/// <summary>
	/// Loads the setting for parameter as the new front character, then refreshes without forcing
	/// alive tints.
	/// </summary>
	public void RearChangeIconSprite ( string parameter)
	{
		chara_setting = ILoadJsonUserDefault<CharacterSetting>.GetInstance().Get(parameter);;
		ChangeIconSprite(false);
	}
	
	public void FrontIconSpriteDead()
	{
		m_StatusController.CallDead(true);
		
		if(m_front_icon_info.character_texture == null)
			m_front_icon_info.character_texture = m_front_icon_info.character_sprite  .GetComponent<UITexture> ();
		
		m_front_icon_info.character_texture.color = BattleDefine._death_color;
	}

	/// <summary>
	/// Stops the gauge, tints the rear dead, and loads rear_name's character onto the rear plate.
	/// </summary>
	public void RearIconSpriteDead(string rear_name)
	{
		m_ParameterChargeGauge.StopProcess ();
		
		m_StatusController.CallRearDead (true);
		
		if(m_rear_icon_info.character_texture == null)
			m_rear_icon_info.character_texture = m_rear_icon_info.character_sprite  .GetComponent<UITexture> ();
		
		m_rear_icon_info.character_texture.color = BattleDefine._death_color;
		
		ChangeRearIcon(rear_name,false);
		
	}
	
	/// <summary>
	/// Called by ChangeIconSprite when no rear guard survives. It stops the gauge, blocks swapping,
	/// tints the rear dead and restores the front's alive tint.
	/// </summary>
	public void ChangeIconSpriteDead()
	{
		m_ParameterChargeGauge.StopProcess ();
		
		m_StatusController.CallRevival ();
		m_StatusController.CallRearDead (true);
		
		ChangeDragDropPossible (false);
		
		if(m_rear_icon_info.character_texture == null)
			m_rear_icon_info.character_texture = m_rear_icon_info.character_sprite  .GetComponent<UITexture> ();
		if(m_front_icon_info.character_texture == null)
			m_front_icon_info.character_texture = m_front_icon_info.character_sprite  .GetComponent<UITexture> ();
		
		m_rear_icon_info.character_texture.color = BattleDefine._death_color;
		m_front_icon_info.character_texture.color = BattleDefine._alive_color;
	}
	
	/// <summary>
	/// Reverses the rear's dead state by resuming the gauge, allowing swapping and restoring the
	/// alive tint.
	/// </summary>
	public void ChangeIconRearSpriteAlive()
	{
		m_ParameterChargeGauge.ContinueProcess ();
		
		m_StatusController.CallRearRevival ();
		
		ChangeDragDropPossible (true);
		
		if(m_rear_icon_info.character_texture == null)
			m_rear_icon_info.character_texture = m_rear_icon_info.character_sprite  .GetComponent<UITexture> ();
		m_rear_icon_info.character_texture.color = BattleDefine._alive_color;
	}
	
	public void ChangeIconFrontSpriteAlive()
	{
		if(m_front_icon_info.character_texture == null)
			m_front_icon_info.character_texture = m_front_icon_info.character_sprite  .GetComponent<UITexture> ();
		
		m_front_icon_info.character_texture.color = BattleDefine._alive_color;
	}
	
	/// <summary>
	/// is_init selects LoadChangeChara for the coroutine's first fill and LoadChangeIcon for later
	/// refreshes. The label and skill cost follow, and the shift state is cleared.
	/// </summary>
	private void ChangeRearIcon ( string deckindex, bool is_init )
	{
		CharacterSetting cs = ILoadJsonUserDefault<CharacterSetting>.GetInstance().Get(deckindex);


		if (is_init)
		{
			gameObject.GetComponent<ParameterQuestIcon>().LoadChangeChara(cs, m_rear_icon_info.character_sprite, m_rear_icon_info.hp_gauge, m_rear_icon_info.type_icon);
		}
		else
		{
			gameObject.GetComponent<ParameterQuestIcon>().LoadChangeIcon(cs, m_rear_icon_info.character_sprite, m_rear_icon_info.hp_gauge, m_rear_icon_info.type_icon);
		}

		m_rear_icon_info.label_sprite .spriteName = BattleDefine.GetIconSpriteListName(deckindex);
		m_rear_icon_info.label_skill_cost.text = LocationEntityBase<Quest>.getInstance().getIconContainer(deckindex).core.skill_cost.ToString ();
		
		m_StatusController.CallShift (false);
	}
	

	/// <summary>
	/// The charge time is held by the gauge; GetChargeTime reads it back from there.
	/// </summary>
	public void SetChargeTime( float set_time )
	{
		m_ParameterChargeGauge.SetChargeTime (set_time);
	}
	#endregion

	public float GetChargeTime()
	{
		return m_ParameterChargeGauge.GetChargeTime ();
	}
}
