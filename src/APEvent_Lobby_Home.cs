/*
 * Handles the lobby home screen: turning and tapping the home character, the battle button,
 * banners, the news line and routes to other lobby screens. Several instances share static
 * references set by the Attach_ methods (the viewed character, the battle button, the news label),
 * so static calls from elsewhere can reach them. CharacterBoxChangeTransform waits for the named
 * character to appear, then moves this object under it and records it in Lobby_Home; OnDrag turns
 * that character. Banner taps resolve the banner's state name to a type, which picks an overlay,
 * the gacha page or a sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using RedBlackServer;


/// <summary>
/// Event用クラス
/// </summary>
class APEvent_Lobby_Home : APEvent_Lobby_ChildBase
{
	public BannerList myBanner;

	static private GameObject viewcharacter;
	/// <summary>
	/// Set by Attach_character_draggable_collider; OnDrag acts only on the instance whose name
	/// matches it.
	/// </summary>
	private GameObject character_draggable_collider;

	private void OnDrag(Vector2 delta)
	{
		if (this.gameObject != null &&
				character_draggable_collider != null &&
				viewcharacter != null &&
				character_draggable_collider.name == this.gameObject.name)
		{
			var edelta = delta;
			// Turns the character about Vector3.down by delta.x degrees; for example, a 12-unit
			// drag turns it 12 degrees.
			viewcharacter.transform.Rotate(edelta.x > 0 ? Vector3.down : Vector3.down  , edelta.x);

		}
	}

	void OnClick()
	{
		if (LocationEntityBase<Lobby_Home>.getInstance() &&
		    LocationEntityBase<Lobby_Home>.getInstance() != null &&
		    LocationEntityBase<Lobby_Home>.getInstance().homeChara.controll != null &&
		    DevelopPlayerSettings.instance.isTouchMotions == true &&
		    DevelopPlayerSettings.instance.homeTouchMotions.Count > 0)
		{
			HomeCharacterController chara = LocationEntityBase<Lobby_Home>.getInstance().homeChara.controll;
			// Only an idle character takes a new motion; the empty callback means nothing follows
			// it.
			if (chara.isIdle == true)
			{
				chara.CharaFreePlay(getmotionclip(), (() => { }));
			}
		}
	}

	string getmotionclip()
	{
		if (DevelopPlayerSettings.instance.homeTouchMotions.Count > 0)
		{
			// Random.Range with ints excludes the upper bound, so with 3 motions i is 0, 1 or 2.
			int i = UnityEngine.Random.Range(0, DevelopPlayerSettings.instance.homeTouchMotions.Count);

			return DevelopPlayerSettings.instance.homeTouchMotions[i];

		}

		// Reached only with an empty list; OnClick checks the count first, so it does not get this
		// null.
		return null;
	}

	/// <summary>
	/// DragObjectの取得
	/// </summary>
	/// <param name="args"></param>
	private void Attach_character_draggable_collider(VALVORIASendMessageTelegram args)
	{
		character_draggable_collider = args.gameObject;
	}
	/// <summary>
	/// Characterの入れ替え
	/// </summary>
	private void CharacterBoxChangeTransform(VALVORIASendMessageTelegram args)
	{
		Debug.Log("<color=#ffffff>...CharacterBoxChangeTransform</color>");
		StartCoroutine(CharacterBoxChangeFind(args));
	}

	private IEnumerator CharacterBoxChangeFind(VALVORIASendMessageTelegram args)
	{
		// Cleared first, so OnDrag ignores drags until the new character is found.
		viewcharacter = null;
		// Polls every 0.01 s until an object named by the telegram's parameter exists, and keeps
		// waiting for as long as it is absent.
		while ((viewcharacter = GameObject.Find(args.Parameter)) == null)
		{
			yield return new WaitForSeconds(.01f);
		}
		Lobby_Home self = LocationEntityBase<Lobby_Home>.getInstance();
		// The previous loader and box are destroyed before this object's parent and this object
		// take their place.
		if (self.CharacterLoader != null)
		{
			Destroy(self.CharacterLoader);
			self.CharacterLoader = null;
		}
		self.CharacterLoader = this.transform.parent.gameObject;

		if (self.CharacterBox != null)
		{
			Destroy(self.CharacterBox);
			self.CharacterBox = null;
		}
		self.CharacterBox = this.gameObject;

		// Reparented under the character at its origin, so the box follows it.
		this.transform.parent = viewcharacter.transform;
		this.transform.localPosition = Vector3.zero;
	}


	static private GameObject mBattleBtn=null;
	/// <summary>
	/// バトルボタンの参照の設定
	/// </summary>
	private void Attach_battle_button()
	{
		mBattleBtn = gameObject;
		// The home is first shown as it is built: the button follows the area map guide from then.
		Check_Enable_BattleButton();
	}


	/// <summary>
	/// バトルボタンの開閉
	/// </summary>
	static public void Check_Enable_BattleButton()
	{
		bool isAreaMap = APEvent_PlayerGuide.isClear( ".PGuide_Menu_AreaMap" );
		if( mBattleBtn != null )
		{
			NGUITools.SetActive( mBattleBtn ,isAreaMap );
		}
	}

	/// <summary>
	/// 自動→コンティニュー
	/// </summary>
	private void Event_Select_CurrentDungeon()
	{
		// Both flags are set before changeState, so the dungeon screen sees them when it opens.
		APEvent_Lobby_Dungeon.isQeustContinue = true;
		APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_Dungeon) );
	}


	/// <summary>
	/// プレゼント_BOX
	/// </summary>
	private void Event_Select_Giftbox()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_PresentBox));
	}


	/// <summary>
	/// ミッション一覧
	/// </summary>
	private void Event_Select_Mission()
	{
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_MissionList) );
	}


	/// <summary>
	/// 着信履歴の開閉
	/// </summary>
	private void Event_Select_Telegram()
	{
		BackGroundFrame.additive_state = new LLState_LoginNotice( null );
	}


	/// <summary>
	/// バナーリストから任意の詳細ページへ
	/// </summary>
	private void Event_Select_Bannar()
	{
		Debug.Log( "! {0}",myBanner.State.ToString() );
		Event_Select_Bannar_Static( myBanner ,LocationEntityBase<Lobby_Home>.getInstance().gameObject ,null );
	}
	static public void Event_Select_Bannar_Static( BannerList b ,GameObject from ,System.Action resultAction=null ){
		// Type.GetType returns null for an unknown name; that matches none of the branches below
		// and is what changestate passes on.
		Action changestate=()=>APEvent_Lobby_ChildBase.changeState( System.Type.GetType( b.State.ToString() ));
		
		if (typeof(LLState_WebPageBanner) == System.Type.GetType (b.State.ToString ())) { //過去のWebBanner対応
			LLState_WebPageBanner gamen = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance<LLState_WebPageBanner> ();
			// A web banner overlay opens only if none is open already.
			if (gamen == null) {
				BackGroundFrame.additive_state = new LLState_WebPageBanner ( b );
			}
		}
		else if( typeof(LLState_Lobby_Gasha)==System.Type.GetType(b.State.ToString()))
		{ // ガチャへの遷移を対応
			// The gacha screen is entered first, then jumped to the banner's page.
			changestate();
			GachaTopMenu.PageJump( b );
		}
		else
		{
			LLState_VSequence.CallVSequenceFromBanner (b, from , ()=>{
				// A caller-supplied resultAction takes the place of the state change after the
				// sequence.
				if(resultAction!=null){
					resultAction();
				}else{
					changestate();
				}
			});
		}
	}

	/// <summary>
	/// レイドトップへ
	/// </summary>
	private void Event_Select_News()
	{
		Debug.Log(" -----------> APEvent_Lobby_Home::Event_Select_News <-----------");
		// ディムキャッシュをOFFに
		PanelChangeControllerCollection.Reset();
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_DungeonRaidTop));
	}

	static GameObject mNewsMessage = null;

	public static void Set_News_Message(string aStr)
	{
		// Nothing happens until Attach_News_Message has stored a label.
		if (mNewsMessage == null)
		{
			return;
		}
		mNewsMessage.transform.parent.gameObject.SetActive(true);
		UILabel lbl = mNewsMessage.GetComponent<UILabel>();
		if (lbl == null)
		{
			return;
		}
		// Null or empty text clears the label and hides its parent.
		if (string.IsNullOrEmpty(aStr))
		{
			lbl.text = string.Empty;
			mNewsMessage.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			lbl.text = aStr;
			mNewsMessage.transform.parent.gameObject.SetActive(true);
		}
	}

	private void Attach_News_Message(VALVORIASendMessageTelegram args)
	{
		mNewsMessage = args.gameObject;
		// The parent starts hidden until Set_News_Message gets text.
		args.gameObject.transform.parent.gameObject.SetActive(false);
	}

	private void Attach_notice_gift(VALVORIASendMessageTelegram args)
	{
		// The key joins the method name with this object's hash code, so each object gets its own
		// queue; the action waits on a check that ParameterUserProfile.instance exists.
		var quebox_key = string.Format("Attach_notice_gift.{0}", gameObject.GetHashCode().ToString());
		QueboxCollection.createQueboxAndAddQue(quebox_key,
				() => ParameterUserProfile.instance != null,
				() => ParameterUserProfile.instance.AttachParameter(args));
	}

	private void Attach_notice_mission(VALVORIASendMessageTelegram args)
	{
		var quebox_key = string.Format("Attach_notice_mission.{0}", gameObject.GetHashCode().ToString());
		QueboxCollection.createQueboxAndAddQue(quebox_key,
				() => ParameterUserProfile.instance != null,
				() => ParameterUserProfile.instance.AttachParameter(args));
	}
}
