/*
 * Drives a raid ranking screen with two tabs, top ranks and the player's current rank, set up by
 * XML messages to ToXml_SetObject that store the toggles, plate templates and root object in
 * static fields. When a toggle is switched on, CreateTopPlate or CreateCurrentPlate runs, each
 * loading once after its template registers. Each replaces the JSON loader component on the lobby
 * and deletes earlier plates. In the loader's OnloadAction it copies the template for each ranking
 * entry and fills the copy with SetPlate. Empty results go through ErrorDialog: the top tab then
 * returns to the previous screen, and the current tab switches back to the top tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

internal class APEvent_Lobby_DungeonRaidRanking : IAPEvent_Lobby_Dungeon
{

	// メソッド名のキャッシュ
	public static readonly string methodname_OnButtonTop = "BtnEvent_Change_Top";
	public static readonly string methodname_OnButtonCurrent = "BtnEvent_Change_Current";
	public static readonly string methodname_SelectBack = "BtnEvent_Select_Back";

	// メインのパネル自体
	public static GameObject mRootObj {
		get;
		set;
	}

	// 最後に選択したレイドボスモンスター名
	public static RaidBossList mCurrentBossList {
		get;
		set;
	}

	// 現在のランキングのアイテム
	public static GameObject mRankingItem_Current {
		get;
		set;
	}

	public static bool mRankingCurrentReload {
		get;
		set;
	}

	public static bool mRankingCurrentClose {
		get;
		set;
	}

	public static UIToggle mRankingCurrentToggle;

	// トップランキングのアイテム
	public static GameObject mRankingItem_Top {
		get;
		set;
	}

	public static bool mRankingTopReload {
		get;
		set;
	}

	public static UIToggle mRankingTopToggle;


	/// <summary>
	/// Turns mSelectPrevEnable on only around the StaticEvent_Select_Prev call and puts the saved
	/// value back afterwards.
	/// </summary>
	void BtnEvent_Select_Back()
	{
		bool flag = APEvent_Lobby_Dungeon.mSelectPrevEnable;
		APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev();
		APEvent_Lobby_Dungeon.mSelectPrevEnable = flag;
	}

    // ホームへの移動
	void BtnEvent_Select_Home()
	{
		// mBack2Back is cleared before the raid top view goes to Exit, and the home message is
		// sent only if a lobby component is found.
		APEvent_Lobby_DungeonRaidTop.mBack2Back = false;
		APEvent_Lobby_DungeonRaidTop.SetView(APEvent_Lobby_DungeonRaidTop.ViewMode.Exit);

		APEvent_Lobby aPEvent_Lobby = LocationEntityBase<BackGroundFrame>.getInstance().state.location_instance.GetComponentInChildren<APEvent_Lobby>();

		if (aPEvent_Lobby != null) {
			aPEvent_Lobby.SendMessage("Event_Select_Home");
		}
	}

	// WEBパネルの表示
	void Event_Select_RaidRanking_WebView()
	{
		// A new banner state for the raidranking subcategory is created only when none exists, so
		// a second tap while one is open does nothing.
		LLState_WebPageBanner lLState_WebPageBanner = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_WebPageBanner>();
		if (lLState_WebPageBanner == null) {
			BannerList bannerList = new BannerList();
			bannerList.SubCategory = "raidranking";
			BackGroundFrame.additive_state = new LLState_WebPageBanner(bannerList);
		}
	}

	/// <summary>
	/// Runs on every onChange of the top toggle, including when it turns off; only the change to on
	/// builds the plates.
	/// </summary>
	public static void BtnEvent_Change_Top()
	{
		if (mRankingTopToggle && mRankingTopToggle.value)
			CreateTopPlate();
	}

	/// <summary>
	/// Same rule for the current toggle: the plates are built only when it has just turned on.
	/// </summary>
	public static void BtnEvent_Change_Current()
	{
		if (mRankingCurrentToggle && mRankingCurrentToggle.value)
			CreateCurrentPlate();
	}


	// カメラGameObj
	public static GameObject mRootCamera {
		get;
		set;
	}

	/// <summary>
	/// The first comma part of Parameter picks the role and the rest is ignored; unknown roles do
	/// nothing.
	/// </summary>
	void ToXml_SetObject(VALVORIASendMessageTelegram args)
	{
		GameObject gameObject = args.gameObject;
		string[] args2 = args.Parameter.Split(new char[] {
			','
		});

		string obj_kind = args2[0];

		switch (obj_kind) {
			case "root_camera" :
				// The root is this component's own object, not args.gameObject; ErrorTop sends the
				// back message to it.
				mRootObj = base.gameObject;
				break;
			case "toggle_top" :
				mRankingTopToggle = gameObject.GetComponent<UIToggle>();
				if (mRankingTopToggle) {
					EventDelegate.Add(mRankingTopToggle.onChange, new EventDelegate.Callback(BtnEvent_Change_Top));
				}
				break;
			case "item_top" :
				// The plate that each top rank copies; the ranks load at the toggle's next change.
				mRankingItem_Top = gameObject;
				mRankingTopReload = true;
				break;
			case "item_current" :
				// Setting the reload flag lets the next switch to the current tab load the ranking
				// once.
				mRankingItem_Current = gameObject;
				mRankingCurrentReload = true;
				break;
			case "toggle_current" :
				mRankingCurrentToggle = gameObject.GetComponent<UIToggle>();
				if (mRankingCurrentToggle) {
					EventDelegate.Add(mRankingCurrentToggle.onChange, new EventDelegate.Callback(BtnEvent_Change_Current));
				}
				break;
			default:
				break;
		}
	}

	void SetLabel(VALVORIASendMessageTelegram args)
	{
		if (base.name == "Label_section") {
			UILabel component = base.gameObject.GetComponent<UILabel>();
			if (component)
				component.text = args.Parameter;
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, refreshes the view, waits 0.1 seconds again, then sets the bar, so the
	/// value is applied after the new plates have had two delays to be placed.
	/// </summary>
	static IEnumerator resetScrollBar(UIScrollBar bar, UIScrollView view, float aPos)
	{
		yield return new WaitForSeconds(0.1f);

		view.UpdatePosition();

		yield return new WaitForSeconds(0.1f);

		bar.value = aPos;
		yield break;
	}

	static void CreateTopPlate()
	{
		// The flag is set when the template registers and cleared once a load is set up, so later
		// toggle switches keep the existing plates.
		if (!mRankingTopReload) {
			return;
		}

		if (LocationEntityBase<Lobby>.getInstance() && mRankingItem_Top) {

			// Jsonのロード
			LoadJsons_RaidRankingTop loader_top = LocationEntityBase<Lobby>.getInstance().GetComponent<LoadJsons_RaidRankingTop>();
			if (loader_top)
				UnityEngine.Object.Destroy(loader_top);
			loader_top = LocationEntityBase<Lobby>.getInstance().gameObject.AddComponent<LoadJsons_RaidRankingTop>();

			// 現在設定されている値を全部削除する
			Transform parent = mRankingItem_Top.transform.parent;
			// Every sibling except the template is destroyed; Unity's Destroy takes effect at the
			// end of the frame, so looping by index over childCount still visits each child.
			for (int i=0; i<parent.transform.childCount; i++) {
				Transform child = parent.transform.GetChild(i);
				if (child &&  child.gameObject != mRankingItem_Top) {
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}

			// オンロードの設定
			loader_top.OnloadAction = () =>	{

				Dictionary<string, RaidRankingTop> rankData = loader_top.GetAll();
				if (rankData != null && (rankData.Count > 0)) {
					// The ranking list is taken from the entry keyed "0".
					RaidRankingTop result = loader_top.GetAll()["0"];

					int index = 0;

					if (result != null && result.rankingList != null) {
						foreach (RankingList listdata in result.rankingList) {
							GameObject Obj = FactoryPrefab.Create(mRankingItem_Top);
							SetPlate(Obj, listdata);
							// Names carry two-digit creation indexes in ranking order, e.g. the
							// third plate becomes ".Sort.02".
							Obj.name = string.Format(".Sort.{0:00}", index++);
						}
					}

					UIGrid grid = mRankingItem_Top.transform.GetComponentInParent<UIGrid>();
					if (grid) {
						grid.repositionNow = true;
					}

					// Bar and view are searched three parents above the template, and the
					// coroutine runs on the Lobby_DungeonRaidRanking instance, moving the bar to
					// 0.
					UIScrollBar slider = mRankingItem_Top.transform.parent.parent.parent.GetComponentInChildren<UIScrollBar>();
					UIScrollView scroll = mRankingItem_Top.transform.parent.parent.parent.GetComponentInChildren<UIScrollView>();
					if (slider && scroll) {
						LocationEntityBase<Lobby_DungeonRaidRanking>.getInstance().StartCoroutine(resetScrollBar(slider, scroll, 0));
					}

				} else {
					// A result with no entries at all shows the no-top-ranking dialog, whose OK
					// returns to the previous screen.
					ErrorTop();
				}
			};

			mRankingTopReload = false;
		}
	}

	static void CreateCurrentPlate()
	{
		// After a load that found nothing, mRankingCurrentClose makes each later switch to this
		// tab show the error again without loading.
		if (!mRankingCurrentReload) {
			if (mRankingCurrentClose) {
				ErrorCurrent();
			}
			return;
		}

		if (LocationEntityBase<Lobby>.getInstance() && mRankingItem_Current) {

			mRankingCurrentClose = false;

			// Jsonのロード
			LoadJsons_RaidRankingCurrent loader_current = LocationEntityBase<Lobby>.getInstance().GetComponent<LoadJsons_RaidRankingCurrent>();
			if (loader_current)
				UnityEngine.Object.Destroy(loader_current);
			loader_current = LocationEntityBase<Lobby>.getInstance().gameObject.AddComponent<LoadJsons_RaidRankingCurrent>();

			// 現在設定されている値を全部削除する
			Transform parent = mRankingItem_Current.transform.parent;
			for (int i=0; i<parent.transform.childCount; i++) {
				Transform child = parent.transform.GetChild(i);
				if (child &&  child.gameObject != mRankingItem_Current) {
					UnityEngine.Object.Destroy(child.gameObject);
				}
			}

			// オンロードの設定
			loader_current.OnloadAction = () =>	{

				Dictionary<string, RaidRankingCurrent> rankData = loader_current.GetAll();
				int index = 0;
				float scrollPos = 0;

				if (rankData != null && (rankData.Count > 0)) {

					RaidRankingCurrent result = loader_current.GetAll()["0"];

					if (result != null && result.rankingList != null) {
						foreach (RankingList listdata in result.rankingList) {
							GameObject Obj = FactoryPrefab.Create(mRankingItem_Current);
							SetPlate(Obj, listdata);
							Obj.name = string.Format(".Sort.{0:00}", index++);

							// 現在位置
							if (listdata.gameuserId == ParameterUserProfile.OwnerProfile.gameuserId) {
								// The position is the player's 1-based place over the list length,
								// taken after index++, e.g. 3rd of 10 gives 0.3; the last match
								// wins, and 0 stays when the player is absent.
								scrollPos = (float)index / (float)result.rankingList.Length;
							}
						}
					}

					UIGrid grid = mRankingItem_Current.transform.GetComponentInParent<UIGrid>();
					if (grid) {
						grid.repositionNow = true;
					}
				}

				// Unlike the top tab, the scroll reset runs even when no data came back.
				UIScrollBar slider = mRankingItem_Current.transform.parent.parent.parent.GetComponentInChildren<UIScrollBar>();
				UIScrollView scroll = mRankingItem_Current.transform.parent.parent.parent.GetComponentInChildren<UIScrollView>();
				if (slider && scroll) {
					LocationEntityBase<Lobby_DungeonRaidRanking>.getInstance().StartCoroutine(resetScrollBar(slider, scroll, scrollPos));
				}

				// index counts the created plates, so empty or missing data marks the tab closed
				// and shows the error.
				if (index == 0) {
					mRankingCurrentClose = true;
					ErrorCurrent();
				}
			};

			mRankingCurrentReload = false;
		}
	}

	// エラーの時の警告処理
	public static void ErrorTop()
	{
		// The OK action closes the dialog and sends the back message to mRootObj, which must have
		// registered as root_camera.
		Action action = delegate {
			DialogController.setActive(false);
			mRootObj.SendMessage(methodname_SelectBack);
		};
		ErrorDialog("APEvent_Lobby_DungeonRaidRanking.NoTopRanking", action);
	}

	// エラーの時の警告処理
	public static void ErrorCurrent()
	{

		// Turning the current toggle off and the top toggle on goes through the onChange handlers
		// added in ToXml_SetObject, which can build the top plates if they have not loaded yet.
		Action action = delegate {
			DialogController.setActive(false);
			if (mRankingCurrentToggle)
				mRankingCurrentToggle.value = false;
			if (mRankingTopToggle) {
				mRankingTopToggle.value = true;
			}
		};
		ErrorDialog("APEvent_Lobby_DungeonRaidRanking.NoCurrentRanking", action);
	}

	public static void ErrorDialog(string aStr, Action aEndAction)
	{

		// The message is looked up under the Lobby_DungeonRaidTop transform and split on commas;
		// parts 0 and 1 are the dialog text and part 2 the OK label, so it needs three parts.
		string[] array = Messages.get(LocationEntityBase<Lobby_DungeonRaidTop>.getInstance().transform, aStr).Split(new char[]
			{
				','
			});

		DialogController.setActive(new string[] {
			array[0],
			array[1] }, new Dictionary<DialogController.selector, DialogController.Customize> {
				{
					DialogController.selector.OK,
					new DialogController.Customize {
						text = array[2], action = aEndAction
					}
				}
			}, DialogRequestManager.Request.RequestType.message
		);
	}

	public static void SetPlate(GameObject aObj, RankingList aData)
	{
		// Each part is filled only if its child and component exist, so a template lacking a child
		// leaves that part as it was.
		Transform trans = aObj.transform;
		Transform level = trans.FindChild("level");
		if (level) {
			Transform plateLevel = level.transform.FindChild("level_num");
			if (plateLevel) {
				UILabel plateLevelText = plateLevel.transform.GetComponent<UILabel>();
				if (plateLevelText) {
					plateLevelText.text = aData.level.ToString();
				}
			}
		}

		Transform friend_name = trans.FindChild("friend_name");
		if (friend_name) {
			UILabel fName = friend_name.transform.GetComponent<UILabel>();
			if (fName) {
				fName.text = aData.nickname;
			}
		}

		Transform rank = trans.FindChild("Label_rank");
		if (rank) {
			UILabel rankText = rank.transform.GetComponent<UILabel>();
			if (rankText) {
				// e.g. rank 12 shows "12 位".
				rankText.text = aData.rank.ToString() + " 位";
			}
			Transform crown = rank.transform.FindChild("crown");
			if (crown) {
				// Ranks 1 to 3 choose sprites rank_crown_1 to rank_crown_3; any other rank hides
				// the crown.
				switch (aData.rank)
				{
				case 1:
				case 2:
				case 3:
				{
					UISprite sp = crown.GetComponent<UISprite>();
					if (sp) {
						sp.spriteName = "rank_crown_" + aData.rank.ToString();
					}
				}
				break;
				default:
					NGUITools.SetActive(crown.gameObject, false);
					break;
				}
			}
		}

		Transform point = trans.FindChild("pt");
		if (point) {
			Transform plateValue = point.transform.FindChild("point");
			if (plateValue) {
				UILabel plateValueText = plateValue.transform.GetComponent<UILabel>();
				if (plateValueText) {
					plateValueText.text = aData.point.ToString();
				}
			}
		}

		Transform icon = trans.FindChild("icon");
		if (icon) {
			Transform card = icon.transform.FindChild("UI_parts_card");
			if (card) {
				// The card's press scaling is turned off, and a UICardControll is added in Normal
				// mode with level labels.
				UIButtonScale btn = card.GetComponent<UIButtonScale>();
				if (btn) {
					btn.enabled = false;
				}

				UICardControll cardControll = card.gameObject.AddComponent<UICardControll>();
				if (cardControll) {

					cardControll.SetViewMode(UICardControll.ViewMode.Normal);
					cardControll.LabelParam = UICardControll.LabelParamEnum.Level;

					var data = aData.inventoryLeader;
					if (data != null) {
						// Only the master record comes from inventoryId, while trn and lib are new
						// empty objects; without an inventory leader the card gets no monster
						// data.
						var join = new MonsterJoin();

						join.trn = new TrnMonster();
						join.mst = ISettingGetter<JsonData, MstMonster>.table(data.inventoryId.ToString());
						join.lib = new TrnMonsterLibrary();

						cardControll.monsterJoin = join;
					}
				}

				// After 0.1 seconds, a timer on the icon object updates the card's
				// ECC_DisplayAlternately, if it has one, and then removes it.
				GameObject jitter = icon.gameObject;
				Timer timer = jitter.AddComponent<Timer>();
				timer.WaitForCallback(0.1f, () => {
					ECC_DisplayAlternately disordered = card.GetComponent<ECC_DisplayAlternately>();
					if (disordered) {
						disordered.UpdateVisible(true);
						UnityEngine.Object.DestroyImmediate(disordered);
					}
				});
			}
		}

	}
}
