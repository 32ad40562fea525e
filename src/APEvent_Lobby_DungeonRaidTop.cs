/*
 * Drives the raid top screen of the dungeon lobby and holds the static raid state that other
 * screens read. UI objects register through SetTarget_RaidTopList, which stores each one in
 * listObject under its objectType and fills its label from the current RaidInfo, prize or selected
 * boss. A once-a-second coroutine in RaidTop_lp_time_text recomputes stamina from elapsed time and
 * redraws the countdown and the RP icons. Stamina recovery goes from a confirmation dialog to an
 * API call, after which the raid info component is rebuilt. Static helpers decide slayer attack
 * rates during a raid period, build the home news text and route the back button.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MathDamage;
using Mst;

/// <summary>
/// レイド TOP処理
/// </summary>
internal class APEvent_Lobby_DungeonRaidTop : IAPEvent_Lobby_Dungeon {
	
	/// <summary>
	/// SetView hides the profile and footer for Top and shows them again for Exit.
	/// </summary>
	public enum ViewMode {
		Top,
		Exit,
	}

	readonly public static string methodname_BtnStamina = "Event_RecoverStamina_StartButton";

	/// <summary>
	/// 汎用文字列制御用
	/// </summary>
	public enum objectType {
		/// <summary>
		/// Member names are parsed from the text UI objects send, so each name must match that text
		/// exactly; renaming a member breaks the match.
		/// </summary>
		Section_Label,
		RaidMenu,
		RaidMenu_Window,
		RaidMenu_Item,
		Banner,

		boss_name,
		remain		,
		level		,
		hp			,
		discover	,
		participate	,
		Info_Subdue	,
		Info_Next	,
		Info_Name	,
		Info_Icon	,
		Info_Icon_NoUse	,
		/// <summary>
		/// ViewLabel builds the names "Info_RpIcon_1" to "Info_RpIcon_N" from maxStamina, so these
		/// three fix the largest supported maxStamina at 3; a higher value makes Enum.Parse throw
		/// in getListObject(string).
		/// </summary>
		Info_RpIcon_1	,
		Info_RpIcon_2	,
		Info_RpIcon_3	,
		Info_RpTime	,
		ScrollBar	,
		ScrollView,

		BtnRanking,
		Ranking,
		RankingRank,
		RankingPoint,
	}
	
	/// <summary>
	/// Static and shared by every instance: the last object registered for a type wins, and this
	/// class only ever overwrites entries.
	/// </summary>
	private static Dictionary<objectType, UnityEngine.GameObject> listObject = new Dictionary<objectType, GameObject>();

	/// <summary>
	/// Set by ToXml_SetCamera to this component's own object; CheckRaidTopBack finds the component
	/// through it.
	/// </summary>
	public static UnityEngine.GameObject mRootObj  { get;set; }

	/// <summary>
	/// Assigned from currentdata when a raid menu entry is picked, before the coop load message is
	/// sent.
	/// </summary>
	public static RaidBossList mCurrentBossList { get; set; }

	/// <summary>
	/// Derived stamina: the server stamina plus one for each full recoverTime elapsed, capped at
	/// maxStamina; Event_RecoverStamina tests this value, not the server one.
	/// </summary>
	public static int mStamina { get; set; }

    /// <summary>
    /// Seeds mStamina from the server value and then, once a second, recalculates it and updates
    /// the countdown text and RP icons.
    /// </summary>
    public class RaidTop_lp_time_text : IParam
    {
		
		public virtual void Attach(UnityEngine.GameObject g)
		{
			mStamina = mCurentInfo.stamina;
			
			labelObject = g;
			Value = 0;

			// The loop runs on the Lobby instance, not on the label's object, and ends only when
			// viewlabel is null before a View call; each Attach starts another loop.
			Lobby.getInstance().StartCoroutine(viewloop());
		}
		
		private IEnumerator viewloop()
		{
			while (true)
			{
				if (viewlabel == null)
				{
					yield break;
				}
				View();
				yield return new WaitForSeconds(1);
			}
		}

		public override void ViewLabel()
		{
			// Once mStamina reaches maxStamina this branch is skipped, so it stays full until
			// reloadStamina or Attach reseeds it from the server value.
			if (mCurentInfo.maxStamina != mStamina)
			{
				int elapsed = (int)mCurentInfo.getLastUpdateStaminaDate.elapsedTime.TotalSeconds;
				// The clamp keeps the count from dropping below the server stamina and keeps the
				// remainder used for the countdown non-negative.
				if (elapsed < 0)
				{
					elapsed = 0;
				}
				// Example: stamina 1, recoverTime 600, elapsed 700 gives 1 + 700/600 = 2; with
				// maxStamina 3 no cap applies.
				mStamina = (int)mCurentInfo.stamina + (elapsed / mCurentInfo.recoverTime);
				if (mStamina > mCurentInfo.maxStamina)						{
					mStamina = mCurentInfo.maxStamina;
				}
				if (viewlabel != null)
				{
					// Seconds left until the next point: with elapsed 700 and recoverTime 600 this
					// is 600 - 100 = 500, shown as the TimeSpan 00:08:20; at full stamina the text
					// is empty.
					int sec = (mCurentInfo.recoverTime - (elapsed % mCurentInfo.recoverTime));
					viewlabel.text = (mStamina == mCurentInfo.maxStamina)	? string.Empty : string.Format("回復まで {0}", (TimeSpan.FromSeconds(sec)));
				}
			}
			else
			{
				if (viewlabel != null)
				{
					viewlabel.text = string.Empty;
				}
			}
			
			// Icon i+1 is lit when i < mStamina: with stamina 2 icons 1 and 2 are lit and icon 3
			// shows the base sprite.
			for (int i = 0; i < mCurentInfo.maxStamina; i++)
			{
				string target_obj = string.Format("Info_RpIcon_{0}", i + 1);
				GameObject rp_login = getListObject(target_obj);
				if (rp_login != null)
				{
					UISprite sprite = rp_login.GetComponentInChildren<UISprite>();
					if (sprite != null)
					{
						sprite.spriteName = (mStamina <= i) ? "icon_RP_base" : "icon_RP";
					}
				}
			}
		}
	}
	/// <summary>
	/// One shared instance, re-attached whenever an Info_RpTime object registers.
	/// </summary>
	private static RaidTop_lp_time_text mRpTime = new RaidTop_lp_time_text();

	public static RaidInfo _mCurentInfo = null;
	/// <summary>
	/// Lazy getter: a null value triggers GetInfoData, which also clears the prize cache and
	/// reseeds mStamina. With no raid info loaded it stays null and every read tries again.
	/// </summary>
	public static RaidInfo mCurentInfo
	{
		get
		{
			if (_mCurentInfo == null)
			{
				GetInfoData();
			}
			return _mCurentInfo;
		}
		set
		{
			_mCurentInfo = value;
		}
	}

	
	/// <summary>
	/// Resets the derived stamina to the server value, discarding any time-based increase.
	/// </summary>
	public static void reloadStamina()
	{
		if (mCurentInfo != null)
		{
			mStamina = mCurentInfo.stamina;
		}
	}
	
	public static int nowStamina()
	{
		return mStamina;
	}

	
	public static PrizeData _mCurentPrize { get; set; }
	/// <summary>
	/// Lazily copies the first nextPrize entry, so nextPrize needs at least one element. If no raid
	/// info exists, an empty PrizeData is cached and kept until GetInfoData clears it.
	/// </summary>
	public static PrizeData mCurentPrize
	{
		get
		{
			if (_mCurentPrize == null)
			{
				_mCurentPrize = new PrizeData();
				if (mCurentInfo != null)
				{
					_mCurentPrize.category = mCurentInfo.nextPrize[0].category;
					_mCurentPrize.itemId = mCurentInfo.nextPrize[0].itemId;
					_mCurentPrize.count = mCurentInfo.nextPrize[0].count;
				}
			}
			return _mCurentPrize;
		}
		set
		{
			_mCurentPrize = value;
		}
	}

	/// <summary>
	/// With mBack2Back set, the flag is consumed and the previous dungeon screen is reopened;
	/// mSelectPrevEnable is set before StaticEvent_Select_Prev is called. Otherwise the
	/// panel-change controllers are reset and the player goes home.
	/// </summary>
	public void BtnEvent_Select_Back()
	{
		if (mBack2Back)
		{
			mBack2Back = false;
			
	    	APEvent_Lobby_Dungeon.mSelectPrevEnable = true;

		    SetView(ViewMode.Exit);
			
	    	APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();

		}
		else
		{
		    PanelChangeControllerCollection.Reset();
			BtnEvent_Select_Home();
		}
	} 

	/// <summary>
	/// Restores profile and footer, then asks the APEvent_Lobby under the current location to go
	/// home by message; nothing happens if none is found.
	/// </summary>
	public void BtnEvent_Select_Home()
	{
		mBack2Back = false;

	    SetView(ViewMode.Exit);
		
		APEvent_Lobby at = BackGroundFrame.getInstance().state.location_instance.GetComponentInChildren<APEvent_Lobby>();
		if (at != null)
		{
			at.SendMessage("Event_Select_Home");
		}
	}

	private void BtnEvent_Select_RP()
	{
		Debug.Log(string.Format(" ------[ Push ( {0}::{1} ) ] --> {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, name));
		Event_RecoverStamina();
	}

	/// <summary>
	/// Ranking and History both hide profile and footer before requesting their screen by message
	/// name.
	/// </summary>
	private void BtnEvent_Select_Ranking()
	{
		Debug.Log(string.Format(" ------[ Push ( {0}::{1} ) ] --> {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, name));
		SetView(ViewMode.Top);
		SendMessage(APEvent_Lobby_Dungeon.methodname_Load_RaidRanking, this);
	}
	
	private void BtnEvent_Select_History()
	{
		Debug.Log(string.Format(" ------[ Push ( {0}::{1} ) ] --> {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, name));
		SetView(ViewMode.Top);
		SendMessage(APEvent_Lobby_Dungeon.methodname_Load_RaidHistroy, this);
	}

	private void Event_Select_EntryOf_RaidMenu_Item()
	{
		Debug.Log(string.Format(" ------[ Push ( {0}::{1} ) ] --> {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, name));
		// currentdata that is not a RaidBossList leaves mCurrentBossList null.
		mCurrentBossList = currentdata as RaidBossList;
		SendMessage(APEvent_Lobby_Dungeon.methodname_Load_Coop, this);
	}

	private void BtnEvent_Select_WebView()
	{
		Debug.Log(string.Format(" ------[ Push ( {0}::{1} ) ] --> {2}", GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, name));

		// A banner state is created only when no LLState_WebPageBanner is active, so repeated taps
		// do not stack pages.
		LLState_WebPageBanner additive = BackGroundFrame.getInstance().getAdditionStateInstance<LLState_WebPageBanner> ();
		if (additive == null)
		{
			BannerList banner = new BannerList();
			banner.SubCategory = "raidinfo";
			BackGroundFrame.additive_state = new LLState_WebPageBanner(banner);
		}
	}

	public static UnityEngine.GameObject mRootCamera { get; set; }

	private void ToXml_SetCamera(VALVORIASendMessageTelegram args)
	{
		// Despite the method name, this records this component's object as mRootObj; args is not
		// read.
		mRootObj = this.gameObject;
	}

	/// <summary>
	/// Parameterに、表示物の名前をセットしておくと、LabelObjectのString項目を入れ替える
	/// </summary>
	/// <param name="args">引数overload</param>
	private void SetTarget_RaidTopList(VALVORIASendMessageTelegram args)
	{
		RaidBossList data = (currentdata as RaidBossList);
		
		GameObject target = args.gameObject;
		
		// Parameter is "TypeName" or "TypeName,bool"; for example "Info_Next,false" registers the
		// object and deactivates it. An unknown type name or bad bool text throws.
		string[] splited = args.Parameter.Split(new char[]{','});
		
		listObject[MyRefretion.parseEnum<objectType>(splited[0])] = args.gameObject;
		if (splited.Length > 1)
		{
			args.gameObject.SetActive(bool.Parse(splited[1]));
		}
		
		// Turns null into an empty string so labels never receive null.
		Func<object, string> getstring = delegate(object _inparam)
		{
			if (_inparam == null) { _inparam = string.Empty;}
			return _inparam.ToString();
		};

		UIButton btn = null;

		// Two switches run over the same type: this one fills ranking labels, the next one fills
		// raid info and boss labels.
		switch(MyRefretion.parseEnum<objectType>(splited[0]))
		{
		case objectType.BtnRanking:
			break;

		case objectType.Ranking:
			break;
		case objectType.RankingRank:
			// A rank of zero or less is shown as " - "; nothing is written when no ranking data
			// exists.
			if (mCurentInfo != null && mCurentInfo.ranking != null)
			{
				if (mCurentInfo.ranking.rank > 0)
				{
					target.GetComponentInChildren<UILabel>().text = mCurentInfo.ranking.rank.ToString();
				}
				else
				{
					target.GetComponentInChildren<UILabel>().text = " - ";
				}
			}
			break;
		case objectType.RankingPoint:
			if (mCurentInfo != null && mCurentInfo.ranking != null)
			{
				if (mCurentInfo.ranking.point > 0)
				{
					target.GetComponentInChildren<UILabel>().text = mCurentInfo.ranking.point.ToString();
				}
				else
				{
					target.GetComponentInChildren<UILabel>().text = " - ";
				}
			}
			break;
		}

		switch(MyRefretion.parseEnum<objectType>(splited[0]))
		{
		// These reads go through the lazy mCurentInfo and mCurentPrize getters, so the first one
		// can trigger GetInfoData.
		case objectType.Info_Subdue:
			// 討伐した敵の数
			target.GetComponentInChildren<UILabel>().text = getstring(mCurentInfo.subdue).ToString();
			break;

		case objectType.Info_Next:
			// 次の報酬までに討伐数
			target.GetComponentInChildren<UILabel>().text = string.Format("次の報酬まで{0}体", getstring(mCurentInfo.next).ToString());
			break;

		case objectType.Info_Name:
			// 報酬が入っているPrizeDataの名称
			target.GetComponentInChildren<UILabel>().text = mCurentPrize.name;
			break;
			
		case objectType.Info_Icon:
			// 報酬が入っているPrizeDataのSpriteをセット
			mCurentPrize.FactoryThumbnailAndFrame(target);			
			break;

		case objectType.Info_RpIcon_1:
		case objectType.Info_RpIcon_2:
		case objectType.Info_RpIcon_3:
			UISprite sprite = target.GetComponentInChildren<UISprite>();
			// Icons start unlit; the RP time loop lights them from the derived stamina.
			sprite.spriteName = "icon_RP_base";
			break;
			
		case objectType.Info_RpTime:
			// Attach receives this component's own object, not target.
			mRpTime.Attach(gameObject);
			break;	

		case objectType.boss_name:
			// Boss cases read data, the RaidBossList held in currentdata.
			target.GetComponentInChildren<UILabel>().text = getstring(data.name).ToString();
			break;
		case objectType.remain:
			// Hours and minutes are shown as two digits each, for example 1 hour 5 minutes as
			// "01:05".
			target.GetComponentInChildren<UILabel>().text = string.Format("{0:d2}:{1:d2}", data.limitdate.remainTime.Hours, data.limitdate.remainTime.Minutes);
			break;
		case objectType.level:
			target.GetComponentInChildren<UILabel>().text = getstring(data.level).ToString();
			break;
		case objectType.hp:
			target.GetComponentInChildren<UILabel>().text = getstring(data.nowHp).ToString();
			break;
		case objectType.discover:
			target.GetComponentInChildren<UILabel>().text = getstring(data.discover).ToString();
			break;
		case objectType.participate:
			target.GetComponentInChildren<UILabel>().text = getstring(data.participant).ToString();
			break;
		case objectType.RaidMenu:
			// The reload controller is added only once, however often the RaidMenu object
			// registers.
			RaidMenuReloadController comp = target.gameObject.transform.GetComponent<RaidMenuReloadController> ();
			if (comp == null)
			{
				target.gameObject.AddComponent<RaidMenuReloadController> ();
			}
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// このGameObjectからgetprefabしたインスタンスをsetしたtype名のUILabelコンポーネントをもつGameObjectへ、targetの文字列が入るよう書き換える
	/// [LabelObjectのプレハブで、UILabelを持たないgameobjectはすべて名前は自由で、UITextureオブジェクトでなくてはならない。]
	/// </summary>
	/// <param name="args">MessageBoxの制御内容のlabelType参照</param>
	private void SetLabel(VALVORIASendMessageTelegram args)
	{
		// Only an object named "Label_section" that has its own UILabel takes the parameter text.
		if (name == "Label_section")
		{
				UILabel label = gameObject.GetComponent<UILabel>();
				if (label)
				{
					label.text = args.Parameter;
				}
		}
	}
	
	/// <summary>
	/// Returns null for a type that never registered.
	/// </summary>
	public static UnityEngine.GameObject getListObject(objectType type)
	{
		if (listObject.ContainsKey(type))
		{
			return listObject[type];
		}
		return null;
	}
	
	public static UnityEngine.GameObject getListObject(string typename)
	{
		// Enum.Parse throws when the name matches no objectType member.
		objectType type = (objectType)Enum.Parse(typeof(objectType), typename);
		return getListObject(type);
	}

	public static void SetView(ViewMode aMode)
	{
		switch (aMode)
		{
		case ViewMode.Top:
			ParameterUserProfile.SetVisibilty(false);
			LobbyFooterController.SetVisibilty(false);
			break;
		case ViewMode.Exit:
			ParameterUserProfile.SetVisibilty(true);
			LobbyFooterController.SetVisibilty(true);
			break;
		}
	}

	/// <summary>
	/// LoadJsons_RaidInfo.getInfoの最初のデータを取得する　普通は1つのはず
	/// </summary>
	public static RaidInfo GetInfoData()
	{
		// Both caches are cleared first, so a missing RaidInfo leaves null and the prize is
		// rebuilt from the new info. The first value in dictionary enumeration order is taken.
		_mCurentInfo = null;
		_mCurentPrize = null;
		
		if (LoadJsons_RaidInfo.getInfo().Count() > 0)
		{
			Dictionary<string, RaidInfo> info = LoadJsons_RaidInfo.getInfo();
			foreach (RaidInfo data in info.Select(c => c.Value))
			{
				_mCurentInfo = data;
				// _mCurentInfo is already set here, so reading mCurentInfo inside reloadStamina
				// does not call GetInfoData again.
				reloadStamina();
				break;
			}
		}
		return _mCurentInfo;
	}

	public static List<GetItemUserData> itemList
	{
		get
		{
			// Each read returns a new list copied from the owner profile, or null when the profile
			// has no item list.
			return (ParameterUserProfile.OwnerProfile.userItemList == null) ? null : ParameterUserProfile.OwnerProfile.userItemList.ToList();
		}
	}

	public static GetItemUserData recoveritem
	{
		get
		{
			// Returns an owned entry for recover_itemid with num > 0, or null; an entry with num 0
			// alone also gives null.
			return (itemList != null && itemList.Where(c => c.item_id == recover_itemid).Count() > 0) ? itemList.Find(c => c.item_id == recover_itemid && c.num > 0) : null;
		}
	}

	/// <summary>
	/// recover_itemid is matched against owned items; ridermedal is the item whose name the dialog
	/// shows when paid points pay for recovery.
	/// </summary>
	public static int recover_itemid = 50;
	public static int ridermedal = 900;
	private void Event_RecoverStamina()
	{
		if (mCurentInfo == null) { return; }

		UserProfile profile = ParameterUserProfile.OwnerProfile;

		// This uses the time-derived mStamina, not the server stamina value, to decide whether
		// stamina is full.
		if (mStamina < mCurentInfo.maxStamina)
		{
			// A held recovery item is used before paid points; only when neither is available does
			// the shortage dialog, which offers the purchase state, appear.
			if (recoveritem == null && profile.totalPaidPoint < APEvent_Lobby_Shop.RecoveryEnergyCost)
			{
				// ディルトルック
				string[] message = Messages.get(transform, "APEvent_Lobby_DungeonRaidTop.Eror_StoneNotEnough", new object[]{ APEvent_Lobby_Shop.RecoveryEnergyCost }).Split(new char[] {','});
				// The message text is split on commas: parts 0 and 1 go to the dialog text and
				// parts 2 and 3 label the buttons, so it needs at least four parts.
				Dictionary<DialogController.selector, DialogController.Customize> recovery_fail_buttons = new Dictionary<DialogController.selector, DialogController.Customize>()
				{
					{
						DialogController.selector.first, 
						new DialogController.Customize()
						{
							text = message[2], 
							action=delegate() 
							{ 
								DialogController.setActive(false);
								changeState (typeof(LLState_Purchase));
								return ;
							}
						}
					},
					{
						DialogController.selector.last, 
						new DialogController.Customize(){text = message[3], action=delegate() { DialogController.setActive(false); return ;}}
					},
				};
				DialogController.setActive(new string[] {message[0], message[1]}, recovery_fail_buttons, DialogRequestManager.Request.RequestType.message);
			}
			else
			{
				// Example: holding item 50 spends 1 of it; without it the dialog names item 900
				// and RecoveryEnergyCost as the amount.
				int itemid = (recoveritem == null) ? ridermedal : recover_itemid;
				int need_num = (recoveritem == null) ? APEvent_Lobby_Shop.RecoveryEnergyCost : 1;
				
				string[] message = Messages.get(transform, "APEvent_Lobby_DungeonRaidTop.Event_RecoverStamina", new string[]
                {
					ILoadJsonUserDefault<MstItem>.GetInstance().Get(itemid.ToString()).name,
					need_num.ToString()
				}).Split(new char[]{','});
				
				Dictionary<DialogController.selector, DialogController.Customize> recovery_buttons = new Dictionary<DialogController.selector, DialogController.Customize>()
				{
					{
						DialogController.selector.first, 
						new DialogController.Customize()
						{
							text = message[2], action=delegate() { Event_RecoverStaminaExec(); }
						}
					},
					{
						DialogController.selector.last, 
						new DialogController.Customize()
						{
							text = message[3], action=delegate() { DialogController.setActive(false); }
						}
					},
				};
				DialogController.setActive(new string[] {message[0], message[1]}, recovery_buttons, DialogRequestManager.Request.RequestType.message);
			}
		}
		else
		{
			// メーター満タンの時はリカバリーできない##################################
			string[] message = Messages.get(transform, "APEvent_Lobby_DungeonRaidTop.RecoveryEnergyError_AlreadyMax").Split(new char[] {','});
			// Full stamina gets a single middle button that only closes the dialog.
			Dictionary<DialogController.selector, DialogController.Customize> recovery_is_full_buttons = new Dictionary<DialogController.selector, DialogController.Customize>()
			{
				{
					DialogController.selector.middle, 
					new DialogController.Customize()
					{
						text = message[2], action=delegate() { DialogController.setActive(false); }
					}
				}
			};
			DialogController.setActive(new string[] {message[0], message[1]}, recovery_is_full_buttons, DialogRequestManager.Request.RequestType.message);
		}
	}

	private void Event_RecoverStaminaExec()
	{
		// The confirmation dialog closes before the API call, and the success text is loaded now
		// for use in the callback.
		DialogController.setActive(false);
		string[] message = Messages.get(transform, "APEvent_Lobby_DungeonRaidTop.Event_Select_RecoverStamina").Split(new char[] {','});

		this.callAPI<LoadJsons_RecoveryEnergyRaid>(delegate()
		{
			// The raid data is read again, as the recovery's checks read its stamina.
			Lobby lobby = LocationEntityBase<Lobby>.getInstance();
			DestroyImmediate(lobby.GetComponent<LoadJsons_RaidInfo>());
			lobby.addJsons_RaidInfo();
			Dictionary<DialogController.selector, DialogController.Customize> recovery_is_sucess_buttons = new Dictionary<DialogController.selector, DialogController.Customize>()
			{
				{
					DialogController.selector.middle, 
					new DialogController.Customize()
					{
						text = message[2], 
						action=delegate() 
						{ 
							// The owner profile is reloaded only when the player dismisses the
							// success dialog.
							OwnerProfileManager.Reload(true); 
							DialogController.setActive(false); 
						}
					}
				}
			};
			DialogController.setActive(new string[] {message[0], message[1]}, recovery_is_sucess_buttons, DialogRequestManager.Request.RequestType.message);
		});
	}

	/// <summary>
	/// レイドイベント開催中か？
	/// </summary>
	public static bool mIsRaidExec = false;
	/// <summary>
	/// Returns the flag as other code set it; every slayer check here depends on it.
	/// </summary>
	public static bool isRaidPeriod()
	{
		return mIsRaidExec;
	}
	
	/// <summary>
	/// レイド用素材入手したingユニットだった場合
	/// </summary>
	public static bool isSlayer(int aInventory_id)
	{
		
		// Slayer status is denied outside a raid period, in team select now or just before, or
		// when coming from the sub menu; otherwise the unit must appear in the slayer list.
		if (!isRaidPeriod())
		{
			return false;
		}
		
		if (APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_TeamSelect))
		{
			return false;
		}
		if (APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_TeamSelect)) 
		{
			return false;
		}
		
		if (APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_SubMenu))
		{
			return false;
		}

		
		RaidSlayerList target_data = getId2RaidSlayerData(aInventory_id);
		if (target_data == null)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Lazy cache: outside a raid period the reload leaves null, so each read tries again. The
	/// stored sequence is a deferred LINQ query over the dictionary returned at reload time.
	/// </summary>
	public static IEnumerable<RaidSlayerList> _mCurrent_RaidSlayerList = null;
	public static IEnumerable<RaidSlayerList> mCurrent_RaidSlayerList
	{
		get
		{
			if (_mCurrent_RaidSlayerList == null)
			{
				reloadSlayerList();
			}
			return _mCurrent_RaidSlayerList;
		}
		set
		{
			_mCurrent_RaidSlayerList = value;
		}
	}
	
	//リロード
	public static void reloadSlayerList(string aRaid_id = null)
	{
		// Clearing first makes the result null whenever the raid period check fails.
		_mCurrent_RaidSlayerList = null;
		
		if (!isRaidPeriod())
		{
			return;
		}
		
		if (string.IsNullOrEmpty (aRaid_id))
		{
			_mCurrent_RaidSlayerList = LoadJsons_RaidSlayerList.getList().Select(c => c.Value);
		}
		else
		{
			// With a raid id, only entries whose bossId equals it are kept.
			_mCurrent_RaidSlayerList = LoadJsons_RaidSlayerList.getList().Where(c => c.Value.bossId == aRaid_id).Select(c => c.Value);
		}
	}
	//指定されたユニットに対応するスレイヤーパラメーター
	public static RaidSlayerList getId2RaidSlayerData(int aInventory_id)
	{
		// Linear scan that returns the first entry with a matching inventory id, or null.
		if (mCurrent_RaidSlayerList == null)
		{
			return null;
		}
		foreach (RaidSlayerList data in mCurrent_RaidSlayerList)
		{
			if (data.Inventory_id == aInventory_id)
			{
				return data;
			}
		}
		return null;
	}
	//指定されたユニットに対応するスレイヤーレート属性情報
	public static float getSlayerRateAttack(int aInventory_id)
	{
		RaidSlayerList target = getId2RaidSlayerData(aInventory_id);
		if (target == null)
		{
			// Returns 1 when no entry matches, so a caller multiplying by it leaves the value
			// unchanged.
			return 1f;
		}
		return target.rate_attack;
	}

	//運営成分装備を装着していたらtrue
	public static bool isSlayerEquip(int aEquipId)
	{
		// Uses the same gates as isSlayer, but looks up the equipment slayer list by equipId.
		if (!isRaidPeriod())
		{
			return false;
		}
		
		if (APEvent_Lobby.checkNowState(APEvent_Lobby.state_name_TeamSelect))
		{
			return false;
		}
		if (APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_TeamSelect)) 
		{
			return false;
		}
		
		if (APEvent_Lobby.checkOldState(APEvent_Lobby.state_name_SubMenu))
		{
			return false;
		}
		
		RaidSlayerEquipList target_data = getId2RaidSlayerEquipData(aEquipId);
		if (target_data == null)
		{
			return false;
		}
		
		return true;
	}

	public static IEnumerable<RaidSlayerEquipList> _mCurrent_RaidSlayerEquipList = null;
	public static IEnumerable<RaidSlayerEquipList> mCurrent_RaidSlayerEquipList
	{
		get
		{
			if (_mCurrent_RaidSlayerEquipList == null)
			{
				// Same lazy reload rule as the unit slayer list.
				reloadSlayerEquipList();
			}
			return _mCurrent_RaidSlayerEquipList;
		}
		set
		{
			_mCurrent_RaidSlayerEquipList = value;
		}
	}
	
	//リロード
	public static void reloadSlayerEquipList(string aRaid_id = null)
	{
		_mCurrent_RaidSlayerEquipList = null;
		
		if (!isRaidPeriod())
		{
			return;
		}
		
		if (string.IsNullOrEmpty (aRaid_id))
		{
			_mCurrent_RaidSlayerEquipList = LoadJsons_RaidSlayerEquipList.getList().Select(c => c.Value);
		}
		else
		{
			_mCurrent_RaidSlayerEquipList = LoadJsons_RaidSlayerEquipList.getList().Where(c => c.Value.bossId == aRaid_id).Select(c => c.Value);
		}
	}
	//指定されたユニットに対応するスレイヤーパラメーター
	public static RaidSlayerEquipList getId2RaidSlayerEquipData(int aEquipId)
	{
		// Linear scan for the first matching equipId, or null.
		if (mCurrent_RaidSlayerEquipList == null)
		{
			return null;
		}
		foreach (RaidSlayerEquipList data in mCurrent_RaidSlayerEquipList)
		{
			if (data.equipId == aEquipId)
			{
				return data;
			}
		}
		return null;
	}
	//指定されたユニットに対応するスレイヤーレート属性情報
	public static float getSlayerEquipRateAttack(int aEquipId)
	{
		RaidSlayerEquipList target = getId2RaidSlayerEquipData(aEquipId);
		if (target == null)
		{
			// Returns 1 when the equipment has no entry.
			return 1f;
		}
		return target.rate_attack;
	}

	public static bool mIsRaidBattle { get; set; } 
	public static bool isRaidBattle()
	{
		return (mIsRaidBattle);
	}

	public static int mRaidUseStamina { get; set; } 
	public static int getRaidUseStamina()
	{
		return mRaidUseStamina;
	}

	//拠点にレイド情報を表示
	public static void createRaidInfomationMessage()
	{
		// Builds the raid news text for the home screen.
		Debug.Log("==================== <color=#FF6070>createRaidInfomationMessage</color> ==================== ");

		// No news is set until this guide step is clear.
		bool clear = APEvent_PlayerGuide.isClear (".PGuide_Menu_AreaMap");
		if (!clear)
		{
			Debug.Log("==== <color=#FF6070>Now locked </color> ====");
			return;
		}

		RaidBossList raidBossList = null;
		int getNextPos = 0;
		//現時点では1つしかレイドエネミーいないはずだから、一番最初に引っ掛かるのでもいいはず
		Dictionary<string, RaidBossList> bossList = LoadJsons_RaidBossList.getList();
		if (bossList != null)
		{
			foreach (KeyValuePair<string, RaidBossList> data in bossList)
			{
				if (data.Value.discover.Equals("あなた"))
				{
					raidBossList = data.Value;
					break;
				}
				getNextPos++;
			}
		}

		string message = string.Empty;
		if (raidBossList == null)
		{
			message += "\n強敵未発見\n\n\n\n";
		}
		else
		{
			message += string.Format("\n強敵遭遇中!!\n{0}　Lv[FFFF00]{1}[-]\n残りＨＰ　[FFFF00]{2}/{3}[-]\n\n", raidBossList.name, raidBossList.level, raidBossList.nowHp, raidBossList.maxHp);
		}
		message += string.Format("救援数　[FFFF00]{0}体[-]\n\n", getNextPos);

		// GetInfoData also resets the info and prize caches and reseeds mStamina as a side effect.
		RaidInfo info = GetInfoData();
		if (info != null)
		{
			message += string.Format("次の討伐報酬まで あと\n　[FFFF00]{0}体[-]\n", info.next);
		}
		APEvent_Lobby_Home.Set_News_Message(message);
	}

	public static bool mBack2BackReq { get; set; }
	/// <summary>
	/// When true, BtnEvent_Select_Back returns to the previous dungeon screen instead of going
	/// home.
	/// </summary>
	public static bool mBack2Back { get; set; }

	/// <summary>
	/// Returns true whenever the current dungeon lobby state is the raid top, even if mRootObj or
	/// its component is missing; in that case no back action runs.
	/// </summary>
	public static bool CheckRaidTopBack()
	{
		System.Type lastype = null;
		
		LLState_Lobby_Dungeon _info = BackGroundFrame.getInstance().getAdditionStateInstance<LLState_Lobby_Dungeon>();
		if (_info != null)
		{
			lastype = _info.currentLobbyState;
		}
		
		if (lastype == typeof(LLState_Lobby_DungeonRaidTop))
		{
			if (mRootObj)
			{
				APEvent_Lobby_DungeonRaidTop top = mRootObj.GetComponent<APEvent_Lobby_DungeonRaidTop>();
				if (top)
				{
					top.BtnEvent_Select_Back();
				}
			}
			return true;
		}
		return false;
	}
	
	public static int mListCountBack { get; set; }

	public static int mListCount { get; set; }
	public static bool mListReloaded { get; set; }

	/// <summary>
	/// Makes a button look disabled by copying disabledColor into its normal, hover and pressed
	/// colors and into the first child label; it does not disable the button.
	/// </summary>
	public static void SetButtonDisabledColor(UnityEngine.GameObject aObj)
	{
		if (aObj == null)
		{
			return;
		}
		UIButton btn = aObj.GetComponentInChildren<UIButton>();
		if (btn)
		{
			btn.defaultColor = btn.disabledColor;
			btn.hover = btn.disabledColor;
			btn.pressed = btn.disabledColor;
			UILabel label = aObj.GetComponentInChildren<UILabel>();
			if (label)
			{
				label.color = btn.disabledColor;
			}
		}
	}
}
