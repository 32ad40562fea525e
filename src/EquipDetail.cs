/*
 * Drives a detail panel for one equipment entry. SetEquipJoin fills labels, rarity sprites, level
 * and experience from the entry's master and owned data, then enables or disables buttons.
 * SetViewMode decides which of ok, sale, strengthening and favorites are shown, partly from the
 * static mode in APEvent_Lobby_MonsterKyouka. The enable pass only touches buttons already shown,
 * so the mode should be set before the entry. Button presses hand the entry to callbacks set by
 * the caller and hide the panel, while the favorites toggle sends a lock request and, on success,
 * flips the local lock flag and refreshes every registered list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public class EquipDetail : IMultiInfoPanel
{
	public enum ViewMode
	{
		Normal,
		Hensei,
		HenseiList,
		EquipBox,
		Kyouka,
		Sale,
		TeamSelect,
		Library,
	}
	
	/// <summary>
	/// Kept after SetViewMode returns because SetDetailButtonEnable and OnFavoritesButton read it
	/// again later.
	/// </summary>
	private ViewMode viewMode = ViewMode.Normal;
	
	private UIButton btn_close;
	private UILabel Label_status;
	private UILabel level_number;
	private UILabel experience_number;
	private UILabel next_level_number;
	/// <summary>
	/// Filled in awake from widgets rare_1, rare_2 and onward in order; sprite i is shown only when
	/// i is below the tens digit of equip_rare.
	/// </summary>
	private List<UISprite> rare_sprites;
	private UILabel Label_effect;
	private UILabel Label_profile;
	private UIEquipFrame UI_parts_accessory;

	private UIToggle favorites_btn;

	public UIButton btn_ok;
	public UIButton btn_sale;
	public UIButton btn_strengthening;
	private EquipJoin _equipJoin = null;

	/// <summary>
	/// Each callback may stay null and is then skipped. The return callback runs on both close and
	/// ok.
	/// </summary>
	private Action<EquipJoin> okbuttonAction;
	private Action<EquipJoin> salebuttonAction;
	private Action<EquipJoin> strengtheningbuttonAction;
	private Action<EquipJoin> returnViewAction;

	protected MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }

	/// <summary>
	/// When true in HenseiList mode, the ok button is hidden by SetButtonActive and disabled by
	/// SetDetailButtonEnable. It must be set before SetViewMode to affect visibility.
	/// </summary>
	public bool mNotSelectFlag
	{
		get;
		set;
	}

	/// <summary>
	/// Lists that redraw their favorite marks after a successful lock change; RegisterList adds
	/// each list at most once.
	/// </summary>
	private List<EquipListBase> _listBases = new List<EquipListBase>();

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}
	
	/// <summary>
	/// Labels are refreshed first, then button enables, which read both this entry and the current
	/// view mode.
	/// </summary>
	public void SetEquipJoin(EquipJoin ej)
	{
		_equipJoin = ej;
		UpdateParam();
		SetDetailButtonEnable();
	}
	
	public void SetViewMode(ViewMode mode)
	{
		viewMode = mode;
		SetButtonActive(viewMode);
	}
	
	public void SetOkButtonAction(Action<EquipJoin> action)
	{
		okbuttonAction = action;
	}
	
	public void SetSaleButtonAction(Action<EquipJoin> action)
	{
		salebuttonAction = action;
	}
	
	public void SetStrengtheningButtonAction(Action<EquipJoin> action)
	{
		strengtheningbuttonAction = action;
	}
	
	public void SetReturnViewAction(Action<EquipJoin> action)
	{
		returnViewAction = action;
	}

	public void RegisterList(EquipListBase listbase)
	{
		if (_listBases.Contains(listbase) == false)
		{
			_listBases.Add(listbase);
		}
	}
	
	/// <summary>
	/// Normal and Hensei fall into the default case and hide all three action buttons.
	/// favorites_btn is changed only by the Library and Kyouka/Sale/TeamSelect cases, so in other
	/// modes it keeps its previous state.
	/// </summary>
	private void SetButtonActive(ViewMode mode)
	{
		var vm = mode;
		switch (vm) {
		default:
			if (btn_ok != null) {
				NGUITools.SetActive (btn_ok.gameObject, false);
			}
			if (btn_sale != null) {
				NGUITools.SetActive (btn_sale.gameObject, false);
			}
			if (btn_strengthening != null) {
				NGUITools.SetActive (btn_strengthening.gameObject, false);
			}
			break;
		case ViewMode.HenseiList:
			if (btn_sale != null) {
				NGUITools.SetActive (btn_sale.gameObject, false);
			}
			if (btn_strengthening != null) {
				NGUITools.SetActive (btn_strengthening.gameObject, false);
			}
			// Ok is hidden first and shown again only when the entry is selectable.
			if (btn_ok != null) {
				NGUITools.SetActive (btn_ok.gameObject, false);

				// 編成やキャラクター一覧
				if(mNotSelectFlag == false) {
					NGUITools.SetActive (btn_ok.gameObject, true);
				}
			}
			break;
		case ViewMode.EquipBox:
			if (btn_ok != null) {
				NGUITools.SetActive (btn_ok.gameObject, false);
			}
			if (btn_sale != null) {
				NGUITools.SetActive (btn_sale.gameObject, true);
			}
			if (btn_strengthening != null) {
				NGUITools.SetActive (btn_strengthening.gameObject, true);
			}
			break;
		case ViewMode.Library:
			if (btn_ok != null) {
				NGUITools.SetActive (btn_ok.gameObject, false);
			}
			if (btn_sale != null) {
				NGUITools.SetActive (btn_sale.gameObject, false);
			}
			if (btn_strengthening != null) {
				NGUITools.SetActive (btn_strengthening.gameObject, false);
			}
			if (favorites_btn != null) {
				NGUITools.SetActive (favorites_btn.gameObject, false);
			}
			break;
		case ViewMode.Kyouka:
		case ViewMode.Sale:
		case ViewMode.TeamSelect:/*エクストラ*/
			if (btn_sale != null) {
				NGUITools.SetActive (btn_sale.gameObject, false);
			}
			if (btn_strengthening != null) {
				NGUITools.SetActive (btn_strengthening.gameObject, false);
			}
			if (btn_ok != null) {
				NGUITools.SetActive (btn_ok.gameObject, false);

				// Ok shows only while the shared Kyouka mode is one of these three; any other mode
				// leaves it hidden.
				switch (APEvent_Lobby_MonsterKyouka.mode) {
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectBase:
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk:
					NGUITools.SetActive (btn_ok.gameObject, true);
					break;
				}
			}
			if (favorites_btn != null) {
				// Sale and TeamSelect always hide favorites. Kyouka shows it except in
				// SelectMaterial, SelectMaterialOK and LockOff.
				switch (mode) {
				case ViewMode.Sale:
				case ViewMode.TeamSelect:
					NGUITools.SetActive (favorites_btn.gameObject, false);
					break;
				default:
					NGUITools.SetActive (favorites_btn.gameObject, true);

					switch (APEvent_Lobby_MonsterKyouka.mode) {
					case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial:
					case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
					case APEvent_Lobby_MonsterKyouka.KDMode.LockOff:
						NGUITools.SetActive (favorites_btn.gameObject, false);
						break;
					}
					break;
				}
			}
			break;
		}
	}
	
	private void OnBackButton()
	{
		OnCloseButton();
	}
	
	/// <summary>
	/// The return callback runs before the panel is hidden and receives the current entry, which
	/// may be null.
	/// </summary>
	private void OnCloseButton()
	{
		if (returnViewAction != null)
		{
			returnViewAction(_equipJoin);
		}
		SetView(false);
	}

	private void OnFavoritesButton ()
	{
		// Presses are ignored while this shared static flag is false.
		if (APEvent_Lobby_MonsterKyouka.execFavoritesJob == false)
			return;

		if (_equipJoin == null || _equipJoin.trn == null) {
			return;
		}

		// Any earlier request component is destroyed and a fresh one attached, so the callbacks
		// and fields set below belong to this press only.
		var setLockEquipment = base.gameObject.GetComponent<LoadJsons_SetLockEquipment> ();
		if (setLockEquipment != null)
		{
			Destroy (setLockEquipment);
		}
		setLockEquipment = base.gameObject.AddComponent<LoadJsons_SetLockEquipment> ();

		setLockEquipment.onError = OnSetLockEquipmentError;
		setLockEquipment.onFinish = OnSetLockEquipment;

		setLockEquipment.user_equip_id = _equipJoin.trn.userEquipmentId;
		// Requests the opposite of the current local state: a locked entry sends 0 and an unlocked
		// one sends 1.
		setLockEquipment.lock_flag = _equipJoin.trn.locked ? 0 : 1;
		
		isSetLockEquipmentError = false;
		
		switch (viewMode) {
		case ViewMode.EquipBox:
			if (btn_sale != null) {
				// Sale is enabled from the old lock state, which becomes the new one's opposite.
				// Locking disables sale and unlocking enables it unless the equipment is in a
				// deck, without waiting for the response.
				SetButtonEnable (btn_sale.gameObject, _equipJoin.trn.locked && !DeckDataGetter.GetAllDeckEquipIds().Contains(_equipJoin.trn.userEquipmentId));
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Order is the ok callback, then the return callback, then hide, and both callbacks receive
	/// the same entry.
	/// </summary>
	private void OnOkButton()
	{
		if (okbuttonAction != null)
		{
			okbuttonAction(_equipJoin);
		}
		if (returnViewAction != null)
		{
			returnViewAction(_equipJoin);
		}
		SetView(false);
	}
	
	/// <summary>
	/// The guide step only fires when a strengthening callback is set.
	/// </summary>
	private void OnStrengtheningButton()
	{
		if (strengtheningbuttonAction != null)
		{
			strengtheningbuttonAction(_equipJoin);
			APEvent_PlayerGuide.OnPlayerGuide(".PGuide_Menu_Equip", true );
		}
	}
	private void OnSaleButton()
	{
		if (salebuttonAction != null)
		{
			salebuttonAction(_equipJoin);
		}
	}


	private bool isSetLockEquipmentError = false;

	private void OnSetLockEquipmentError(){
		isSetLockEquipmentError = true;
	}

	//ロックのボタン：ロックが完了した後の処理
	private void OnSetLockEquipment(bool isError)
	{
		// On error, the message fetched by key is split on commas. Parts 0 and 1 go to the dialog
		// and part 2 labels the destroy choice, which closes it. The local lock flag is left
		// unchanged.
		if (isError) {
			var dialog = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance().transform, "EquipDetail.ErrorFavorite").Split(',');
			if(dialog != null) {
				var customize = new Dictionary<DialogController.selector, DialogController.Customize>();
				customize.Add (DialogController.selector.destroy, new DialogController.Customize { text = dialog[2], action = () => { 
						DialogController.setActive(false, null);
					} 
				});

				DialogController.setActive(new string[]{dialog[0], dialog[1]}, customize, DialogRequestManager.Request.RequestType.message);
			} else {
				DialogController.setActive(false, null);
			}
		} else {
			if (_equipJoin == null || _equipJoin.trn == null) {
				return;
			}

			// Success flips the cached flag to match what was requested, then every registered
			// list redraws its favorite marks.
			_equipJoin.trn.locked = !_equipJoin.trn.locked;

			foreach (var listbase in _listBases) {
				listbase.UpdateCardFavorite ();
			}

			DialogController.setActive(false, null);
		}
	}
	
	
	private void UpdateParam()
	{
		// Master data is required; without it nothing is updated and the labels keep the previous
		// entry's values.
		if (_equipJoin != null && _equipJoin.mst != null)
		{
			UI_parts_accessory.equipJoin = _equipJoin;
			
			Label_status.text = _equipJoin.mst.equip_name;
			Label_profile.text = _equipJoin.mst.caption;
			//rare check
			var base_val = (int)(_equipJoin.mst.equip_rare / 10);
			var rev_val = (int)(_equipJoin.mst.equip_rare % 10);
			for (var i = 0; i < rare_sprites.Count; i++)
			{
				if (mstDefines.rares_base_sprite.ContainsKey(rev_val))
				{
					rare_sprites[i].spriteName = mstDefines.rares_base_sprite[rev_val];
				}
				NGUITools.SetActive(rare_sprites[i].gameObject, (i < base_val));
			}
			
			// These defaults feed the experience calculation when trn is null. In that case the
			// level, experience and favorite widgets are not rewritten.
			int now_level = 1;
			int total_exp = 0;
			var max_level = _equipJoin.mst.equip_level_max;
			if (_equipJoin.trn != null)
			{
				now_level = _equipJoin.trn.level;
				total_exp = _equipJoin.trn.exp;
				
				level_number.text = now_level.ToString();
				experience_number.text = total_exp.ToString();

				APEvent_Lobby_MonsterKyouka.LockJob();
		
				favorites_btn.value = _equipJoin.trn.locked;
				
				Label_effect.text = _equipJoin.trn.CreateEffectExplainText (_equipJoin.mst);
			}
			else
			{
				Label_effect.text = _equipJoin.mst.effect_explain_text;
			}
			int cur_next_lv_exp = UtilityGame.CalcNextLvExpEquip(_equipJoin.mst.equip_rare, now_level);
			int cur_now_lv_exp = UtilityGame.CalcExpFromTotalExpEquip(_equipJoin.mst.equip_rare, total_exp);
			// At or past the level cap, the remaining experience shows as a dash.
			if (now_level < max_level)
			{
				next_level_number.text = (cur_next_lv_exp - cur_now_lv_exp).ToString();
			}
			else
			{
				next_level_number.text = ("-");
			}
		}
	}

	/// <summary>
	/// Each branch only adjusts buttons that SetButtonActive left active, so enable state follows
	/// visibility.
	/// </summary>
	private void SetDetailButtonEnable()
	{
		switch (viewMode)
		{
		case ViewMode.HenseiList:
			if (btn_ok != null && NGUITools.GetActive(btn_ok.gameObject))
			{
				SetButtonEnable(btn_ok.gameObject, true);
				if (mNotSelectFlag)
				{
					SetButtonEnable(btn_ok.gameObject, false);
				}
			}
			break;
		case ViewMode.EquipBox:
			if (btn_sale != null && NGUITools.GetActive(btn_sale.gameObject))
			{
				var ids = DeckDataGetter.GetAllDeckEquipIds();

				// 編成されているか
				bool isHensei = false;
				bool isLocked = false;
				if (_equipJoin != null && _equipJoin.mst != null && _equipJoin.trn != null) {
					isHensei = ids.Contains(_equipJoin.trn.userEquipmentId);
					isLocked = _equipJoin.trn.locked;
				}

				// Sale is disabled when the entry is in any deck or locked. Without an owned
				// record both checks stay false and sale is enabled.
				SetButtonEnable(btn_sale.gameObject, !(isHensei || isLocked));
			}
			if (btn_strengthening != null && NGUITools.GetActive(btn_strengthening.gameObject))
			{
				bool isFullLv = false;
				if (_equipJoin != null && _equipJoin.mst != null && _equipJoin.trn != null) {
						// An owned entry at or above equip_level_max has strengthening disabled.
						isFullLv = (_equipJoin.trn.level >= _equipJoin.mst.equip_level_max);
				}

				SetButtonEnable(btn_strengthening.gameObject, !isFullLv);
			}
			break;
		}

		switch (viewMode) {
		case ViewMode.Kyouka:
			if (favorites_btn != null && NGUITools.GetActive (favorites_btn.gameObject)) {
				SetButtonEnable (favorites_btn.gameObject, true);
				switch (APEvent_Lobby_MonsterKyouka.mode) {
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial:
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
				case APEvent_Lobby_MonsterKyouka.KDMode.LockOff:
					SetButtonEnable (favorites_btn.gameObject, false);
					break;
				}
			}
			break;
		}

		switch (viewMode) {
		case ViewMode.Kyouka:
		case ViewMode.Sale:
			if (btn_ok != null && NGUITools.GetActive (btn_ok.gameObject)) {

				// Ok is enabled in SelectMaterialOK and SelectSaleOk, and in SelectBase unless the
				// entry is at max level. Every other Kyouka mode disables it.
				switch (APEvent_Lobby_MonsterKyouka.mode) {
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectSaleOk:
					SetButtonEnable (btn_ok.gameObject, true);
					break;
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectBase:
					SetButtonEnable (btn_ok.gameObject, true);
					if (_equipJoin != null && _equipJoin.mst != null && _equipJoin.trn != null) {
						bool isFullLv = (_equipJoin.trn.level >= _equipJoin.mst.equip_level_max);
						if (isFullLv) {
							SetButtonEnable (btn_ok.gameObject, false);
						}
					}
					break;
				default:
					SetButtonEnable (btn_ok.gameObject, false);
					break;
				}
			}
			break;
		}
	}
	
	#region ライフサイクル
	/// <summary>
	/// Handlers are bound by method name strings, so renaming OnCloseButton, OnOkButton or the
	/// other handlers also requires changing these strings.
	/// </summary>
	protected override void awakeControll()
	{
		btn_close = getWidgetContainer<UIButton>("btn_close");
		if (btn_close != null)
		{
			AddEventTrigger(btn_close.gameObject, this, "OnCloseButton", UIButtonForEventTrigger.ElementType.onClick);
		}
		
		Label_status = getWidget<UILabel>("Label_status");
		level_number = getWidget<UILabel>("level_number");
		experience_number = getWidget<UILabel>("experience_number");
		next_level_number = getWidget<UILabel>("next_level_number");
		Label_effect = getWidget<UILabel>("Label_effect");
		Label_profile = getWidget<UILabel>("Label_profile");
		
		rare_sprites = new List<UISprite>();
		int i = 0;
		UISprite rare = null;
		// The search stops at the first missing index, so numbering must be contiguous. With
		// rare_1, rare_2 and rare_4, only two sprites are collected.
		do
		{
			i++;
			rare = getWidget<UISprite>(string.Format("rare_{0}", i));
			if (rare != null)
			{
				rare_sprites.Add(rare);
			}
		} while (rare != null);
		
		favorites_btn = getWidgetContainer<UIToggle>("favorites_btn");
		if (favorites_btn != null)
		{
			favorites_btn.onChange.Add (new EventDelegate (this, "OnFavoritesButton"));
		}

		btn_ok = getWidgetContainer<UIButton>("btn_ok");
		if (btn_ok != null)
		{
			AddEventTrigger( btn_ok.gameObject, this, "OnOkButton", UIButtonForEventTrigger.ElementType.onClick );
		}		
		
		btn_sale = getWidgetContainer<UIButton>("btn_sale");
		if (btn_sale != null)
		{
			AddEventTrigger(btn_sale.gameObject, this, "OnSaleButton", UIButtonForEventTrigger.ElementType.onClick);
		}
		
		btn_strengthening = getWidgetContainer<UIButton>("btn_strengthening");
		if (btn_strengthening != null)
		{
			AddEventTrigger(btn_strengthening.gameObject, this, "OnStrengtheningButton", UIButtonForEventTrigger.ElementType.onClick);
		}
		
		UIButton equip = getWidgetContainer<UIButton>("UI_parts_accessory");
		if (equip != null)
		{
			// A UIEquipFrame is added to the found button's object and set to Detail mode;
			// UpdateParam later hands it the entry.
			UI_parts_accessory = equip.gameObject.AddComponent<UIEquipFrame>();
			UI_parts_accessory.SetViewMode(UIEquipFrame.ViewMode.Detail);
		}
	}
	
	protected override void startControll()
	{
	}
	
	protected override void updateControll()
	{
	}
	
	protected override void destroyControll()
	{
		
	}
	#endregion
}
