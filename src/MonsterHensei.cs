/*
 * Drives the team-building screen. A per-frame step machine in updateControll waits for prefabs,
 * builds the lists, detail panels and sort/filter dialogs one stage per frame, loads every deck
 * into the top menu, and then stays in Running until a user action queues a server request. Taps
 * on the top menu and its slots switch the visible panel through SetViewMode. They also record the
 * slot being edited in currentMHMC or currentMHME, so later list and detail callbacks know where a
 * selection goes. listDeck holds the stored copy of each deck, and unsaved edits live in the
 * MonsterHenseiMenu pages until CheckChangeDeckData compares the two. Leaving the screen or
 * turning the page with unsaved edits either saves first or asks for confirmation, through
 * OnCloseHenseiMenu and its static transition action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each Req method below returns at once unless step is Running, so a new deck request is queued
/// only while no other load or request is in progress.
/// </summary>
public class MonsterHensei : MonsterMenuRoot
{
	/// <summary>
	/// InitList runs one stage per call and advances with listInitStep++, so the declaration order
	/// is the build order. Later stages use objects made earlier: EquipList needs the list top menu
	/// from Start, Detail registers both lists, and the dialogs read their text from the lists.
	/// </summary>
	public enum ListInitStep
	{
		Start,
		EquipList,
		Detail,
		Dialog,
		EquipDialog,
		End
	}

	/// <summary>
	/// User actions set a Req value, and on the next frame updateControll builds the request
	/// component and moves to the matching Wait value. No Wait value does any work in
	/// updateControll, so the machine idles there until the request's onFinish callback sets
	/// Running, or ReqSetMainDeck for the combined save.
	/// </summary>
	public enum HenseiStep
	{
		WaitPrefabLoad,		// Prefab の Load 完了を待って次に行く

		ListInit,			// リスト Prefab の 初期化Step 開始
		ReqSetDeckMenu,		// SetMenu スタート
		WaitSetDeckMenu,	// SetMenu 待機
		EndSetDeckMenu,		// SetMenu 終了
		Running,			// 画面表示中

		ReqSetDeckData,		// SetDeckData スタート
		WaitSetDeckData,	// SetDeckData 待機

		ReqResetDeckData,	// ResetDeckData スタート
		WaitResetDeckData,	// ResetDeckData 待機

		ReqSetMainDeck,		// SetMainDeck スタート
		WaitSetMainDeck,    // SetMainDeck 待機

		ReqSetDeckDataWithSetMainDeck,	// SetDeckData スタート
		WaitSetMainDeckAndDeckData,		// SetDeckData 待機

		// ============ Top Menu ============
		ReqReleaceData,
		WaitReqReleaceData,


	}

	/// <summary>
	/// Chooses which panel SetViewMode shows; _viewmode also routes the shared sort and filter
	/// buttons in OpenSortDialog and OpenFilterDialog.
	/// </summary>
	public enum ViewMode
	{
		HenseiMenu,
		CardList,
		CooperationList,
		NormalCardDetail,
		EquipList,
		Extra

	}

	private ViewMode _viewmode;
	/// <summary>
	/// Stored copy of each deck, where index i matches page i of the top menu. Request methods
	/// overwrite an entry before its request is built, and CheckChangeDeckData compares page
	/// contents against it.
	/// </summary>
	List<DeckData> listDeck = new List<DeckData>();
	/// <summary>
	/// Slots last tapped on the current page; SetSelectUnit, SetSelectEquip and the follow flow
	/// write their results back through these.
	/// </summary>
	MonsterHenseiMenuCard currentMHMC;
	MonsterHenseiMenuEquip currentMHME;
	MonsterHenseiMenuExtra currentMHMEx;

	/// <summary>
	/// Current step of the updateControll machine; any value other than Running blocks new requests
	/// through checkStepRunning.
	/// </summary>
	HenseiStep step;
	ListInitStep listInitStep;
	/// <summary>
	/// Kept so that a new request can destroy the previous component before adding its own.
	/// </summary>
	LoadJsons_SetDeckData ljSetDeckData;
	LoadJsons_SetMainDeck ljSetMainDeck;

	MonsterHenseiTopMenu henseiTopMenu;
	MonsterHenseiList henseiList;
	MonsterHenseiListTopMenu henseiListTopMenu;
	TrnMonsterSortDialog sortDialog;
	TrnMonsterFilterDialog filterDialog;

	EquipHenseiList equipList;

	EquipSortDialog equipSortDialog;
	EquipFilterDialog equipFilterDialog;
	
	GameObject mObject_Bg;
	GameObject mObject_WarpView;

	/// <summary>
	/// Page shown in the top menu, and the deck that all edits and requests apply to; page turns
	/// wrap it within Define._deck_num.
	/// </summary>
	int nowDeckIndex;
	/// <summary>
	/// Main deck's position in listDeck, set at load and again after a main-deck request finishes.
	/// </summary>
	int mainDeckIndex;
	UnityEngine.Object prefabListButton;

	public 	 void SetHenseiTopMenu(MonsterHenseiTopMenu topmenu) { henseiTopMenu = topmenu; }

	/// <summary>
	/// Unity objects convert to false when null or destroyed, so each property is true only once
	/// all of its prefabs are assigned. updateControll waits only on the list and detail sets.
	/// </summary>
	protected bool IsReadySortDialogPrefab   { get { return prefabDialogWindow && prefabSortScroll && prefabSortButton; } }
	protected bool IsReadyFilterDialogPrefab { get { return prefabDialogWindow && prefabFilterScroll && prefabFilterToggle; } } 
	protected bool IsReadyDetailPrefab   	 { get { return prefabNormalCardDetail && prefabCardUp && prefabEquipDetail ; } }
	protected bool IsReadyListPrefab		 { get { return prefabListView && prefabListButton && prefabCard && prefabCircleBg ; } }

	// カード選択選択結果
	public void SetSelectUnit(MonsterJoin mj)
	{
		// Writes the chosen unit into the edited slot and returns to the menu, then checks the
		// current page. A repeated character shows the same-character alert; otherwise a cost over
		// the limit shows the cost alert, so at most one alert appears.
		if( currentMHMC != null )
		{
			currentMHMC.SetCardInfoWithReplacement(mj);
		}

		SetViewMode(ViewMode.HenseiMenu);

		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			if (!mhm.IsNotSameChara())
			{
				OpenAlertDialog_SameCharacterAlert();
			}
			else if (!mhm.IsCostEnough())
			{
				OpenAlertDialog_CostOverAlert();
			}
		}
	}

	// 自動選択ボタン処理
	[ContextMenu("AutoChoice")]
	public void AutoChoice()
	{
		// Units are chosen first because AutoChoiceEquip scores each item against the attributes
		// of the chosen units. The buttons are refreshed afterwards because both steps change the
		// page.
		List<MonsterJoin> ChoiceList = new List<MonsterJoin>();	// 選択キャラ格納
		AutoChoiceUnit(ref ChoiceList);
		AutoChoiceEquip(ChoiceList);

		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			henseiTopMenu.SetOkButtonEnable(mhm.CheckOkPossible(nowDeckIndex));
			henseiTopMenu.SetResetButtonEnable(mhm.CheckResetPossible());
			henseiTopMenu.UpdateMainTeamButtonAll();
		}
	}

	// キャラ自動選択実
	void AutoChoiceUnit(ref List<MonsterJoin> ChoiceList)
	{
		// Candidates are owned normal cards, ordered strongest first. Strength is calc_attack
		// multiplied by the event slayer rate for that inventory id.
		IEnumerable<MonsterJoin> ienumSortMonsters = MonsterManager.JoinOfHaving();
		MonsterJoin[] sortMonsters = ienumSortMonsters.Where(c => c.mst.type == (int)UICardControll.CARD_TYPE.NORMAL).ToArray();	// モンスターのみ
		MonsterJoin[] sortTemp = sortMonsters.OrderByDescending(card => card.trn.calc_attack *APEvent_Lobby_DungeonRaidTop.getSlayerRateAttack (card.trn.inventoryId)).ToArray();

		// With no candidates nothing is chosen, and the page's slots are left untouched.
		if (sortTemp.Length <= 0)
			return;

		// A lone candidate is taken even if its cost exceeds the deck cost limit.
		if (sortTemp.Length == 1)
		{
			// キャラの数が1なら何も考えず選ぶ
			ChoiceList.Add(sortTemp[0]);
		}
		else
		{
			// ユーザーのコストが上限になるように選択
			int MaxDeckCost = 0;
			// Without a profile the limit stays 0, so only cost-0 units can fit.
			UserProfile profile = ParameterUserProfile.OwnerProfile;
			if (profile != null) MaxDeckCost = profile.maxDeckCost;
			int CostCount = 0;
			List<int> labelList = new List<int>();

			// Greedy pass in strength order: skip a unit whose character_id is already chosen,
			// take it if it still fits the cost limit, and stop at 5. Example with limit 20 and
			// costs 8, 8, 6, 4 for distinct characters: take 8 (total 8), take 8 (16), skip 6 (22
			// > 20), take 4 (20).
			for (int i = 0; i < sortTemp.Length; ++i) 
			{
				bool matching = false;
				foreach (MonsterJoin c in ChoiceList) 
				{
					if(labelList.Contains(sortTemp[i].mst.character_id))
						matching = true;
				}
				if (matching)
					continue;

				if (MaxDeckCost >= (sortTemp[i].mst.cost + CostCount))
				{
					ChoiceList.Add(sortTemp[i]);
					CostCount += sortTemp[i].mst.cost;
					labelList.Add(sortTemp[i].mst.character_id);
				}

				// 選択完了
				if (ChoiceList.Count >= 5)
					break;			
			}
		}

		{
			// UIの反映処理
			MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
			if (mhm != null)
			{
				// Chosen units fill the slots from the first, and the remaining slots get null, so
				// auto choice replaces the whole page rather than adding to it.
				MonsterHenseiMenuCard[] mhmcs = mhm.GetMemberCard();
				for (int i = 0; i < mhmcs.Length; ++i)
				{
					if (i < ChoiceList.Count)
					{
						mhmcs[i].SetCardInfoWithReplacement(ChoiceList[i]);
						// The new mark is refreshed on the slot's card, and the list's new flag
						// for this unit is updated to match.
						UICardControll ucc = mhmcs[i].gameObject.transform.Find("card_prefab_link/UI_parts_card").GetComponent<UICardControll>();
						ucc.UpdateNewMark();
						henseiList.UpdateCardNewFlag(ChoiceList[i].trn.inventoryId);
					}
					else
					{
						mhmcs[i].SetCardInfoWithReplacement(null);	
					}
				}
			}
		}
	}

	// 装備自動選択実
	void AutoChoiceEquip(List<MonsterJoin> ChoiceCharList)
	{
		// 装備
		IEnumerable<EquipJoin> equipJoins = EquipManager.JoinOfHaving();
		EquipJoin[] aTypes= equipJoins.ToArray();

		// キャラが持っている最大攻撃力、種類別に返す　index0 ワールド index1 ステータス index2特効
		List<EquipJoin> EquipList = new List<EquipJoin>();

		// ワールド
		for (int i = 1; i <= 3; ++i)
		{
			// One pass for each effect type from 1 to 3 adds one entry to EquipList, which is null
			// when no item scores above 0. ToArray runs the filter immediately, while the shared
			// loop variable i still holds this pass's value.
			EquipJoin[] aTempTypes = aTypes.Where(c => (int)c.mst.equip_effect.eq_effect_type == i).ToArray();
			EquipJoin bTemp = null;
			float effeHighaLevel = 0;

			// 検索
			foreach (EquipJoin a in aTempTypes)
			{
				// Item score: level is eq_status plus the rarity/level correction, times the
				// slayer rate for the item's index. temp adds that level once per chosen unit
				// whose attribute equals eq_target. For target 11 it adds only while temp is 0 or
				// less, so a positive level counts once; for target 12 it adds once per unit.
				// Example with level 10 and three matching units: 30, while target 11 gives 10.
				float temp = 0.0f;
				float level = a.mst.equip_effect.eq_status;
				level += UtilityGame.CalcCorrectionEquip(a.mst.equip_rare, a.trn.level);
				level = (APEvent_Lobby_DungeonRaidTop.getSlayerEquipRateAttack(int.Parse (a.mst.index)) * level);

				foreach (MonsterJoin b in ChoiceCharList) 
				{
					// 属性
					if ((int)b.mst.attribute == (int)a.mst.equip_effect.eq_target)
					{
						temp += level; 
					}
					// オール属性
					else if (a.mst.equip_effect.eq_target == 11)
					{
						if (temp <= 0)
							temp += level; 
					}
					// 全体攻撃力
					else if (a.mst.equip_effect.eq_target == 12)
					{
						temp += level; 
					}
				}

				// The strict comparison starting from 0 means only a positive score can win, and
				// the first of several equal scores is kept.
				if(effeHighaLevel < temp)
				{
					bTemp = a;
					effeHighaLevel = temp;
				}
			}

			// 結果格納
			EquipList.Add(bTemp);
		}


		// UIのに反映
		{
			MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);

			if (mhm != null)
			{
				// Equip slot i receives the winner for effect type i+1, and that value goes to
				// SetEquipInfo even when it is null.
				MonsterHenseiMenuEquip[] mhmcs = mhm.GetEquipCard();
				for (int i = 0; i < mhmcs.Length; ++i)
				{
					mhmcs[i].SetEquipInfo(EquipList[i]);
					if(EquipList[i] != null)
					{
						UIEquipFrame ucc = mhmcs[i].gameObject.transform.Find("UI_parts_accessory").GetComponent<UIEquipFrame>();
						ucc.UpdateNewMark();
						henseiList.UpdateCardNewFlag(EquipList[i].trn.mstId);
					}
				}
			}
		}
	}

	// フォロー選択結果
	public void SetSelectCooperation(MonsterJoin mj)
	{
		// Any earlier follow request component is destroyed and a fresh one is configured. The
		// slot order and original unit id come from OnCooperationClick, and a null selection sends
		// cooperation_id 0.
		LoadJsons_SetCooperation ljCoop = base.gameObject.GetComponent<LoadJsons_SetCooperation>();
		if (ljCoop != null) 
		{
			Destroy(ljCoop);
		}
		ljCoop = base.gameObject.AddComponent<LoadJsons_SetCooperation>();
		ljCoop.onError = OnSetCooperationError;
		ljCoop.onFinish = OnSetCooperation;
		ljCoop.order = cooperation_order;
		ljCoop.org_inventory_id = cooperation_org_inventory_id;
		if( mj != null && mj.trn != null )
		{
			ljCoop.cooperation_id = mj.trn.userInventoryId;
		}
		else
		{
			ljCoop.cooperation_id = 0;
		}
	}

	// 装備選択結果
	public void SetSelectEquip(EquipJoin ej)
	{
		if( currentMHME != null )
		{
			currentMHME.SetEquipInfo(ej);
		}

		// メニュー再表示
		SetViewMode(ViewMode.HenseiMenu);
	}

	// 詳細表示
	public void SelectUnitDetailHensei(MonsterJoin mj)
	{
		// Opens the card detail in team mode. Its follow and back buttons are wired by method
		// name, so those names must match methods on this object.
		if( mj != null )
		{
			if( mj.mst != null )
			{
				SetDetailView(DetailMode.Normal);
				normalCardDetail.SetViewMode(NormalCardDetail.ViewMode.Hensei);
				normalCardDetail.SetCooperationButtonMethod(base.gameObject, "OnCooperationClick");

				normalCardDetail.SetBackButtonMethod(base.gameObject, "GoToHenseiMenu");

				normalCardDetail.SetMonsterJoin (mj);
			}
		}
	}

	// 装備詳細表示
	public void SelectEquipDetailHensei(EquipJoin ej)
	{
		if(ej != null)
		{
			if(ej.mst != null)
			{
				// InitList bound the detail's OK button to SetSelectEquip, so confirming there
				// equips the item into currentMHME.
				equipDetail.SetView(true);
				equipDetail.SetViewMode(EquipDetail.ViewMode.Hensei);
				equipDetail.SetEquipJoin(ej);
			}
		}
	}

	/// <summary>
	/// The action runs when the equipment detail closes; OnMenuEquipLongPress uses it to refresh
	/// marks and clear mOnEquip.
	/// </summary>
	public void SetCloseActionEquipDetailHensei(System.Action<EquipJoin> act)
	{
		if(equipDetail != null)
		{
			equipDetail.SetReturnViewAction(act);
		}
	}

	/// <summary>
	/// Returns 0 when the top menu or the current page is missing.
	/// </summary>
	public int GetNowDeckCost()
	{
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if(mhm != null)
		{
			return mhm.GetTotalCost();
		}

		return 0;
	}

	/// <summary>
	/// Returns null, not an empty array, when there is no top menu or page.
	/// </summary>
	public MonsterJoin[] GetNowDeckMenber()
	{
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if(mhm != null)
		{
			return mhm.GetSelectUnit();
		}
		return null;
	}

	public List<int> GetAllDeckMenberIds()
	{
		// Merges ids from the on-screen pages, which may hold unsaved edits, with ids in the
		// stored deck data, keeping each id once. CooperationList mode passes the result to the
		// list.
		List<MonsterHenseiMenu> mhms = GetAllHenseiMenu();
		List<int> ids = new List<int>();
		if(mhms != null)
		{
			foreach(MonsterHenseiMenu mhm in mhms)
			{
				foreach(int id in mhm.GetSelectUnitIds())
				{
					if(!ids.Contains(id))
					{
						ids.Add(id);
					}
				}
			}
		}

		Dictionary<string, DeckData> dataDic = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll();
		if(dataDic != null)
		{
			foreach(var kvp in dataDic)
			{
				foreach(int id in kvp.Value.deckData)
				{
					if(!ids.Contains(id))
					{
						ids.Add(id);
					}
				}
			}
		}

		return ids;
	}

	/// <summary>
	/// Returns true if any unit or equip id differs from listDeck[deckIndex]. A section is skipped
	/// entirely when its array is shorter than the slot count, and slot i is compared only while i
	/// is below listDeck.Count. Example with three unit slots: stored {10, 11, 0} against {10, 12,
	/// 0} gives true.
	/// </summary>
	public bool CheckChangeDeckData(int deckIndex, int[] userInventoryIds, int[] userEquipmentIds)
	{
		bool ret = false;

		if(Define._deck_unit_num <= userInventoryIds.Length)
		{
			for (int i = 0; i < Define._deck_unit_num; ++i)
			{
				if(listDeck.Count > i)
				{
					if(listDeck[deckIndex].deckData[i] != userInventoryIds[i])
					{
						ret = true;
					}
				}
			}
		}
		
		if(Define._deck_equip_num <= userEquipmentIds.Length)
		{
			for (int i = 0; i < Define._deck_equip_num; ++i)
			{
				if(listDeck.Count > i)
				{
					if(listDeck[deckIndex].equip_deck_data[i] != userEquipmentIds[i])
					{
						ret = true;
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Copies every slot into listDeck and queues the request only when something differs. Both
	/// arrays must hold at least Define._deck_unit_num and Define._deck_equip_num entries, because
	/// all slots are copied.
	/// </summary>
	public void ReqSetDeckData(int[] userInventoryIds, int[] userEquipmentIds)
	{
		if(checkStepRunning())
			return;

		if (CheckChangeDeckData(nowDeckIndex, userInventoryIds, userEquipmentIds))
		{
			for (int i = 0; i < Define._deck_unit_num; ++i)
			{
				listDeck[nowDeckIndex].deckData[i] = userInventoryIds[i];
			}
			for (int i = 0; i < Define._deck_equip_num; ++i)
			{
				listDeck[nowDeckIndex].equip_deck_data[i] = userEquipmentIds[i];
			}
			step = HenseiStep.ReqSetDeckData;
		}
	}

	/// <summary>
	/// Records the page index; updateControll sends it as deck_id index + 1, so page 0 becomes
	/// deck_id 1.
	/// </summary>
	public void ReqReleaceDeckData(int index)
	{
		if(checkStepRunning())
			return;

		Debug.Log (" -------------->> Releace Deck No : {0}", index);
		releaceDeckId = index;
		step = HenseiStep.ReqReleaceData;
	}

	/// <summary>
	/// Message handler that stores the list-button prefab; IsReadyListPrefab stays false until it
	/// arrives.
	/// </summary>
	void Attach_ListButtonPrefab(VALVORIASendMessageTelegram arg)
	{
		prefabListButton = arg.gameObject;
	}

	int releaceDeckId;

	// 選択リストの初期化
	bool InitList()
	{
		// Returns true only at End, so updateControll spreads construction over six frames. List
		// views are parented beside this object, while detail panels and dialogs become its
		// children.
		switch (listInitStep)
		{
			case ListInitStep.Start:
				ParameterUserProfile.SetVisibilty(false);
				GameObject go = GameObject.Instantiate(prefabListView) as GameObject;
				UIControllBase.SetParent(go, this.transform.parent);
				henseiList = go.AddComponent<MonsterHenseiList>();

				// The list top menu is a child of this object, and it is handed to both lists when
				// their receivers are set.
				go = GameObject.Instantiate(prefabListButton) as GameObject;
				UIControllBase.SetParent(go, this.gameObject);
				henseiListTopMenu = go.AddComponent<MonsterHenseiListTopMenu>();
				henseiListTopMenu.SetReceiver(this);
				henseiListTopMenu.SetSortAndFilterDialogMethod(OpenSortDialog, OpenFilterDialog);

				henseiList.SetReceiver(this, henseiListTopMenu);
				henseiListTopMenu.SetView(false);

				henseiList.CreateList(prefabCard, false);
				henseiList.InitTeamMark();
				henseiList.SetView(false);

				break;

			case ListInitStep.EquipList:
				GameObject goel = GameObject.Instantiate(prefabListView) as GameObject;
				UIControllBase.SetParent(goel, this.transform.parent);
				equipList = goel.AddComponent<EquipHenseiList>();

				equipList.SetReceiver(this, henseiListTopMenu);
				equipList.CreateList(prefabCard, false);
				equipList.InitTeamMark();
				equipList.SetView(false);

				break;

			case ListInitStep.Detail:
				go = GameObject.Instantiate(prefabNormalCardDetail) as GameObject;
				UIControllBase.SetParent(go, this.transform);
				normalCardDetail = go.AddComponent<NormalCardDetail>();
				normalCardDetail.SetView(false);
				normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");
				normalCardDetail.RegisterList(henseiList);

				go = GameObject.Instantiate(prefabCardUp) as GameObject;
				UIControllBase.SetParent(go, this.transform);
				cardUpWindow = go.AddComponent<CardUpWindow>();
				cardUpWindow.SetView(false);
				normalCardDetail.SetCardUpWindow(cardUpWindow);

				go = GameObject.Instantiate(prefabEquipDetail) as GameObject;
				UIControllBase.SetParent(go, this.transform);
				equipDetail = go.AddComponent<EquipDetail>();
				equipDetail.SetOkButtonAction(SetSelectEquip);
				equipDetail.SetView(false);
				equipDetail.RegisterList(equipList);

				break;

			case ListInitStep.Dialog:
				// Dialog text comes from the lists, so this stage must come after Start and
				// EquipList.
				sortDialog = TrnMonsterSortDialog.CreateDialog(prefabDialogWindow, prefabSortScroll, prefabSortButton, henseiList.SortButtonText);
				filterDialog = TrnMonsterFilterDialog.CreateDialog(prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, henseiList.FilterToggleText, henseiList.FilterToggleKey);
				UIControllBase.SetParent(sortDialog.gameObject, this.transform);
				UIControllBase.SetParent(filterDialog.gameObject, this.transform);
				break;

			case ListInitStep.EquipDialog:
				equipSortDialog = EquipSortDialog.CreateDialog(prefabDialogWindow, prefabSortScroll, prefabSortButton, equipList.SortButtonText);
				equipFilterDialog = EquipFilterDialog.CreateDialog(prefabDialogWindow, prefabFilterScroll, prefabFilterToggle, equipList.FilterToggleText, equipList.FilterToggleKey);
				UIControllBase.SetParent(equipSortDialog.gameObject, this.transform);
				UIControllBase.SetParent(equipFilterDialog.gameObject, this.transform);
				break;

			case ListInitStep.End:
				return true;
		}
		// Reached on every stage except End, so the next call runs the next stage.
		listInitStep++;
		return false;
	}

	// 画面モード切替
	void SetViewMode(ViewMode mode)
	{
		// Each case shows one panel and hides the rest. It also rebinds the back and OK buttons of
		// the shared panels, since the same detail and list objects serve several modes.
		_viewmode = mode;

		switch(_viewmode)
		{
			case 	ViewMode.HenseiMenu:
				StartCoroutine(MarkResetDeckData());
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(true);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(true);
					MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
					if (mhm != null)
					{
						henseiTopMenu.SetOkButtonEnable(mhm.CheckOkPossible(nowDeckIndex));
						henseiTopMenu.SetResetButtonEnable(mhm.CheckResetPossible());
						henseiTopMenu.UpdateMainTeamButtonAll();
					}
				}
				if (henseiList != null)
				{
					henseiList.SetView(false);
				}
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(false);
				}
				if (normalCardDetail != null)
				{
					normalCardDetail.SetView(false);
					normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");
				}
				if(equipList != null)
				{
					equipList.SetView(false);
				}
				// temp is 1 when the page matches listDeck, so ChangeWarpViewMode gets true only
				// when there are no unsaved changes.
				int temp = (CheckChangeNowDeckData() ? 0 : 1); 
				APEvent_Lobby_MonsterHensei.ChangeWarpViewMode (temp != 0);

				break;

			case 	ViewMode.NormalCardDetail:
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(false);
				}
				if (henseiList != null)
				{
					henseiList.SetView(false);
				}
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(false);
				}
				if (normalCardDetail != null)
				{
					normalCardDetail.SetView(true);
				}
				if(equipList != null)
				{
					equipList.SetView(false);
				}
				break;

			case 	ViewMode.CardList:
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(false);
				}
				// Shows the card list in member-select mode with its filters cleared.
				_MonsterFilterAfter(true);
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(true);
					henseiListTopMenu.SetLisTitle(_viewmode);
					henseiListTopMenu.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");
					henseiListTopMenu.UpdateCostNum();
				}
				if (normalCardDetail != null)
				{
					normalCardDetail.SetView(false);
					// A detail opened from this list goes back to the list, and its OK button
					// feeds SetSelectUnit.
					normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToCardList");
					normalCardDetail.SetOkButtonAction(this.SetSelectUnit);
				}
				if(equipList != null)
				{
					equipList.SetView(false);
				}

				break;
			case 	ViewMode.CooperationList:
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(false);
				}
				if (henseiList != null)
				{
					henseiList.SetView(true);

					// Ids already in any deck are passed to the list, together with the edited
					// slot's unit.
					List<int> deckIdList = GetAllDeckMenberIds();
					MonsterJoin mj = null;
					if (currentMHMC != null)
						mj = currentMHMC.monsterJoin;
					henseiList.SetSelectMode(MonsterHenseiList.SelectMode.CooperationSelect, mj, deckIdList);
					henseiList.UpdateList(prefabCard);
				}
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(true);
					henseiListTopMenu.SetLisTitle(_viewmode);
					henseiListTopMenu.SetBackButtonMethod(this.gameObject, "GoToNormalDetail");
					henseiListTopMenu.UpdateCostNum();
				}
				if (normalCardDetail != null)
				{
					normalCardDetail.SetView(false);
					// A detail opened from the follow list goes back to it, and its OK button
					// calls SetSelectCooperation.
					normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToCooperationList");
					normalCardDetail.SetOkButtonAction(this.SetSelectCooperation);
				}
				if(equipList != null)
				{
					equipList.SetView(false);
				}

				break;

			case 	ViewMode.EquipList:
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(false);
				}
				if (henseiList != null)
				{
					henseiList.SetView(false);
				}
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(true);
					henseiListTopMenu.SetLisTitle(_viewmode);
					henseiListTopMenu.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");
					henseiListTopMenu.UpdateCostNum();
				}
				if (normalCardDetail != null)
				{
					normalCardDetail.SetView(false);
				}
				if(equipList != null)
				{
					// The equip list is shown and refreshed through _EquipFilterAfter, with
					// filters reset, instead of a plain SetView.
					_EquipFilterAfter(true);
				}
				break;

			// Extra mode hides henseiList but leaves the card detail and the equip list as they
			// were.
			case	ViewMode.Extra:
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
				if (henseiTopMenu != null) 
				{
					henseiTopMenu.SetView(false);
				}
				if (henseiList != null)
				{
					henseiList.SetView(false);
				}
				if (henseiListTopMenu != null)
				{
					henseiListTopMenu.SetView(true);
					henseiListTopMenu.SetLisTitle(_viewmode);
					henseiListTopMenu.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");
					henseiListTopMenu.UpdateCostNum();
				}
				break;
		}
	}

	// ステップが動いてるかチェック
	bool checkStepRunning()
	{
		// Returns true whenever step is not Running, that is while a load or request is in
		// progress; callers return early on true.
		if(step != HenseiStep.Running)
		{
			return true;
		}
			
		return false;
	}



	// MonsterHenseiMenu Delegate
	// 追加ボタン押下
	void OnMenuExtraClick(MonsterHenseiMenuExtra mhme)
	{
		if(checkStepRunning())
			return;
		currentMHMEx = mhme;
		SetViewMode(ViewMode.Extra);
	}

	// キャラ枠押下
	void OnMenuCardClick(MonsterHenseiMenuCard mhmc)
	{
		if(checkStepRunning())
			return;
		currentMHMC = mhmc;
		SetViewMode(ViewMode.CardList);
	}

	/// <summary>
	/// Set on a long press and cleared 0.1 s later by the coroutine, so repeated long-press events
	/// within that window are ignored.
	/// </summary>
	bool mBrockDouble = false;
	public IEnumerator coroutine_OnMenuCardLongPress(MonsterHenseiMenuCard mhmc)
	{
		currentMHMC = mhmc;
		SelectUnitDetailHensei(mhmc.monsterJoin);

		yield return new WaitForSeconds(0.1f);
		mBrockDouble = false;
	}

	// キャラ長押し
	void OnMenuCardLongPress(MonsterHenseiMenuCard mhmc)
	{
		Debug.Log("OnMenuCardLongPress");
		if(checkStepRunning())
			return;

		if(mBrockDouble)
			return;

		mBrockDouble = true;
		StartCoroutine( coroutine_OnMenuCardLongPress(mhmc));
	}

	//　装備枠押下
	void OnMenuEquipClick(MonsterHenseiMenuEquip mhme)
	{
		// Taps are ignored while an equipment detail opened by a long press is still open
		// (mOnEquip).
		if(checkStepRunning())
			return;
		if(mOnEquip)
			return;
		currentMHME = mhme;
		SetViewMode(ViewMode.EquipList);
	}

	bool mOnEquip = false;
	// 装備長押し
	void OnMenuEquipLongPress(MonsterHenseiMenuEquip mhme)
	{
		Debug.Log("OnMenuEquipLongPress");
		if(checkStepRunning())
			return;

		currentMHME = mhme;

		// Only an equipped slot opens the detail, whose close action clears the flag.
		mOnEquip = mhme.equipJoin != null && mhme.equipJoin.mst != null;
		// Close action: refreshes the marks on all cards and allows equip slot taps again.
		System.Action<EquipJoin> act = delegate(EquipJoin c) 
		{
			StartCoroutine(MarkResetDeckData());
			mOnEquip = false;
			return;
		};

		SetCloseActionEquipDetailHensei(act);
		SelectEquipDetailHensei(mhme.equipJoin);
	}

	int cooperation_order;
	int cooperation_org_inventory_id;

	// キャラ枠長押し -> フォロー押下
	void OnCooperationClick(int slotno)
	{
		// Follow selection starts only for a slot holding a unit. The slot order and that unit's
		// id are kept for SetSelectCooperation.
		if(currentMHMC.monsterJoin == null || currentMHMC.monsterJoin.trn == null)
			return;

		cooperation_org_inventory_id = currentMHMC.monsterJoin.trn.userInventoryId;
		cooperation_order = slotno;
		SetViewMode (ViewMode.CooperationList);
	}

	// 編成クリア
	void OnMemberReset()
	{
		// Clears the page's equipment and members locally; nothing is sent to the server until the
		// OK button.
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			mhm.ResetEquip();
			mhm.ResetMember();
			if (henseiTopMenu != null)
			{
				henseiTopMenu.SetOkButtonEnable(mhm.CheckOkPossible(nowDeckIndex));
			}
		}
	}

	// デッキセット完了(デッキ編成のOKボタン)処理
	void OnSetDeckData()
	{
		// The page decides between a release request and a set request; afterwards the warp view
		// flag is recomputed the same way as in SetViewMode.
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			if (mhm.CheckReqReleaceDeckData())
			{
				mhm.SendReqReleaceDeckData (nowDeckIndex);
			} else
			{
				mhm.SendReqSetDeckData();
			}
			if (henseiTopMenu != null)
			{
				henseiTopMenu.UpdateMainTeamButtonAll();
			}
		}

		int temp = (CheckChangeNowDeckData() ? 0 : 1); 
		APEvent_Lobby_MonsterHensei.ChangeWarpViewMode (temp != 0);
	}


	void errorNextPage()
	{
		// The message resource is split on commas: entries 0 and 1 become the dialog lines, and
		// entry 2 is the single button's text.
		string[] messages = Messages.get(this.transform, "MonsterHensei.SelectError").Split(',');
		Dictionary<DialogController.selector, DialogController.Customize> buttons = new Dictionary<DialogController.selector, DialogController.Customize>();
		buttons.Add(DialogController.selector.THIRD, new DialogController.Customize{text = messages[2], action = () => {
			DialogController.setActive( false, null);
		}});
		DialogController.setActive(new string[] {messages[0], messages[1]}, buttons, DialogRequestManager.Request.RequestType.message);
	}

	// 次へボタンクリック
	void OnMenuNextPage()
	{
		// Turns the page with wraparound; for example, with Define._deck_num of 3, index 2 becomes
		// 0. With unsaved edits it saves first and turns after the save coroutine finishes; if OK
		// is disabled it shows the error dialog and stays on the page.
		System.Action act = delegate()
		{
			nowDeckIndex++;
			if (Define._deck_num <= nowDeckIndex)
			{
				nowDeckIndex = 0;
			}
			henseiTopMenu.SetCenterItem(nowDeckIndex);
		};

		// 編成が変更されたかチェック
		if(CheckChangeNowDeckData())
		{
			if(henseiTopMenu.GetOkButtonEnable())
			{
				mAct_Transition = act;
				StartCoroutine(coroutine_OnCloseHenseiMenu());
			}
			else
			{
				errorNextPage();
			}
		}
		else
		{
			act();
		}
	}

	// 前へボタンクリック
	void OnMenuPrevPage()
	{
		System.Action act = delegate()
		{
			// With Define._deck_num of 3, index 0 wraps to 2.
			nowDeckIndex--;
			if (nowDeckIndex < 0)
			{
				nowDeckIndex = Define._deck_num - 1;
			}
			if (henseiTopMenu != null)
			{
				henseiTopMenu.SetCenterItem(nowDeckIndex);
			}
		};

		// 編成が変更されたかチェック
		if(CheckChangeNowDeckData())
		{
			if(henseiTopMenu.GetOkButtonEnable())
			{
				mAct_Transition = act;
				StartCoroutine(coroutine_OnCloseHenseiMenu());
			}
			else
			{
				errorNextPage();
			}
		}
		else
		{
			act();
		}
	}

	// 選択デッキ変更
	static bool _OnSetDeckIndex_MultipleCallBrock;
	void OnSetDeckIndex(int centerId)
	{
		// Receives the page the top menu settles on; the index is stored without a bounds check.
		nowDeckIndex = centerId;
	}

	void GoToHenseiMenu()
	{
		SetViewMode(ViewMode.HenseiMenu);
	}

	void ReqSetNowMainDeck()
	{
		// With unsaved edits, ReqSetDeckData first copies them into listDeck and sets its own
		// step. That step is then replaced so the save's callback chains into the main-deck
		// request. Otherwise the main-deck request is sent alone.
		if(checkStepRunning())
			return;
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			if(CheckChangeDeckData(nowDeckIndex, mhm.GetSelectUnitIds().ToArray(), mhm.GetSelectEquipIds().ToArray()))
			{
				ReqSetDeckData(mhm.GetSelectUnitIds().ToArray(), mhm.GetSelectEquipIds().ToArray());
				step = HenseiStep.ReqSetDeckDataWithSetMainDeck;
			}
			else
			{
				step = HenseiStep.ReqSetMainDeck;
			}
		}
	}

	bool CheckChangeNowDeckData()
	{
		// True only when the page exists and differs from listDeck.
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null && CheckChangeDeckData(nowDeckIndex, mhm.GetSelectUnitIds().ToArray(), mhm.GetSelectEquipIds().ToArray()))
		{
			return true;
		}
		return false;
	}

	MonsterHenseiMenu GetHenseiMenu(int id)
	{
		if (henseiTopMenu != null)
		{
			return henseiTopMenu.GetMonsterHenseiMenu(id);
		}

		return null;
	}

	List<MonsterHenseiMenu> GetAllHenseiMenu()
	{
		if (henseiTopMenu != null) 
		{
			return henseiTopMenu.GetAllMonsterHenseiMenu();
		}

		return null;
	}
	
	// デッキリセット処理
	void ReqResetDeckData()
	{
		// Sends a reset only when the stored deck has a non-zero id in some slot, and zeroes
		// listDeck first so the stored copy matches the emptied deck.
		if(checkStepRunning())
			return;

		// 変更があるかチェック
		bool cFlag = false;
		for(int i = 0; i < Define._deck_unit_num; ++i)
		{
			if(listDeck[nowDeckIndex].deckData[i] != 0)
			{
				cFlag = true;
			}
		}		
		for(int i = 0; i < Define._deck_equip_num; ++i)
		{
			if(listDeck[nowDeckIndex].equip_deck_data[i] != 0)
			{
				cFlag = true;
			}
		}

		if(cFlag)
		{
			for(int i = 0; i < Define._deck_unit_num; ++i)
			{
				listDeck[nowDeckIndex].deckData[i] = 0;
			}		
			for(int i = 0; i < Define._deck_equip_num; ++i)
			{
				listDeck[nowDeckIndex].equip_deck_data[i] = 0;
			}
			step = HenseiStep.ReqResetDeckData;
		}
	}

	public int getMainDeckIndex()
	{
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		int mainIndex = 0;

		if(profile != null)
		{
			// FindIndex gives -1 when no deck has the profile's mainDeckId; without a profile the
			// result is 0.
			mainIndex = listDeck.FindIndex(obj => obj.deckId == profile.mainDeckId);
		}

		return mainIndex;
	}
	
	// デッキメニュー生成
	IEnumerator SetDeckData()
	{
		// Each yield hands control back for a frame, splitting the load into stages. It copies the
		// stored decks into listDeck and collects owned units and equipment that have trn data.
		// Then it gives each deck page its data, marks the main deck, and waits for all pages
		// before moving step to EndSetDeckMenu.
		UserProfile profile = ParameterUserProfile.OwnerProfile;	

		DeckData[] dic = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll().Values.ToArray();
		listDeck.Clear();
		listDeck.AddRange(dic);
		yield return dic;

		var mjs = MonsterManager.JoinOfHaving().Where(c => c.trn != null);
		var mjlist = mjs.ToList();
		yield return mjlist;

		var ejs = EquipManager.JoinOfHaving().Where(c => c.trn != null);
		var ejlist = ejs.ToList();
		yield return ejlist;


		// チームの初期化
		nowDeckIndex = mainDeckIndex = getMainDeckIndex();
		for (int i = 0; i < listDeck.Count; ++i)
		{
			henseiTopMenu.SetDeckData(listDeck[i], i, mjlist, ejlist);
			yield return listDeck[i];
		}

		MonsterHenseiMenu mhm = henseiTopMenu.GetMonsterHenseiMenu(mainDeckIndex);
		if (mhm != null)
		{
			mhm.SetMainTeamToggle(true);
		}

		// チーム初期化完了早
		henseiTopMenu.SetCenterItem(nowDeckIndex);
		// Polls once per frame until every page reports SetDeckDataFinish; SetCenterItem is called
		// again afterwards, once all pages are built.
		while (true) 
		{
			bool ready = true;
			for (int i = 0; i < listDeck.Count; ++i)
			{
				if (!henseiTopMenu.SetDeckDataFinish (i))
				{
					ready = false;
				}
			}
			if (ready) 
			{
				break;
			}
			yield return true;
		}
		henseiTopMenu.SetCenterItem(nowDeckIndex);

		step = HenseiStep.EndSetDeckMenu;
	}

	IEnumerator MarkResetDeckData()
	{
		// Runs as a coroutine but finishes on its first step.
		henseiTopMenu.MarkResetAllCard();
		yield break;
	}


	// デッキメニュー生成完了
	void OnFinishSetDeckData()
	{
		// Callback for both save and reset requests; it refreshes the OK button and returns the
		// machine to Running.
		MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
		if (mhm != null)
		{
			if (henseiTopMenu != null)
			{
				henseiTopMenu.SetOkButtonEnable(mhm.CheckOkPossible(nowDeckIndex));
			}
		}

		step = HenseiStep.Running;
	}

	// デッキメニュー生成完了->メインデッキセット
	void OnFinishSetDeckDataNextSetMainDeck()
	{
		// The save is done, so the next frame sends the main-deck request for the same page.
		step = HenseiStep.ReqSetMainDeck;
	}

	// メインデッキ切替完了
	void OnFinishSetMainDeck()
	{
		// Mirrors the change in the local profile so the main-team buttons update without a
		// reload.
		mainDeckIndex = nowDeckIndex;
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		if (profile != null)
		{
			profile.mainDeckId = listDeck[nowDeckIndex].deckId;
		}
		henseiTopMenu.UpdateMainTeamButtonAll();
		step = HenseiStep.Running;
	}

	// 通信周り
	// フォローの返事
	void OnSetCooperation(int org_inventory_id, int order, int cooperation_id)
	{
		// Follow reply: reopens the detail for the edited slot's unit, as GoToNormalDetail does.
		SetDetailView(DetailMode.Normal);
		normalCardDetail.SetViewMode(NormalCardDetail.ViewMode.Hensei);
		normalCardDetail.SetCooperationButtonMethod(base.gameObject, "OnCooperationClick");

		normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");

		normalCardDetail.SetMonsterJoin (currentMHMC.monsterJoin);
	}

	void OnSetCooperationError()
	{
	}
	void GoToCardList()
	{
		SetViewMode(ViewMode.CardList);
	}
	void GoToCooperationList()
	{
		SetViewMode(ViewMode.CooperationList);
	}
	void GoToNormalDetail()
	{
		SetDetailView(DetailMode.Normal);
		normalCardDetail.SetViewMode(NormalCardDetail.ViewMode.Hensei);
		normalCardDetail.SetCooperationButtonMethod(base.gameObject, "OnCooperationClick");

		normalCardDetail.SetBackButtonMethod(this.gameObject, "GoToHenseiMenu");

		normalCardDetail.SetMonsterJoin (currentMHMC.monsterJoin);
	}

	void _MonsterFilterAfter(bool aReset)
	{
		// Passes the edited slot's unit and the page's unit ids to member-select mode. aReset true
		// clears the filters, while false keeps those just applied by the filter dialog.
		if (henseiList != null)
		{
			henseiList.SetView(true);
			MonsterJoin mj = null;
			List<int> deckList = null;
			
			MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);
			if (mhm != null)
			{
				if (currentMHMC != null)
					mj = currentMHMC.monsterJoin;
				deckList = mhm.GetSelectUnitIds();
			}
			
			henseiList.SetSelectMode(MonsterHenseiList.SelectMode.MemberSelect, mj, deckList);
			if (aReset)
			{
				henseiList.ResetFilterFlag();
			}
			henseiList.UpdateList(prefabCard);
		}
	}

	void _EquipFilterAfter(bool aReset)
	{
		if(equipList != null)
		{
			equipList.SetView(true);
			EquipJoin ej = null;
			List<int> deckList = null;
			
			MonsterHenseiMenu mhm = GetHenseiMenu(nowDeckIndex);

			if (mhm != null)
			{
				if (currentMHME != null)
				{
					ej = currentMHME.equipJoin;
				}
				deckList = mhm.GetSelectEquipIds();
			}

			// mSortEquipType starts at 0 and takes the edited slot's equipType when there is one.
			equipList.ResSelectMark(ej, deckList);
			equipList.mSortEquipType = 0;
			if(currentMHME != null)
			{
				equipList.mSortEquipType = currentMHME.equipType;
			}

			if (aReset)
			{
				equipList.ResetFilterFlag();
			}
			equipList.UpdateList(prefabEquipFrame);
		}
	}

	void OpenSortDialog()
	{
		// The shared sort button picks its dialog from _viewmode. The list's after-action is set
		// to null here, whereas OpenFilterDialog sets one that rebuilds the list with its filters
		// kept.
		switch (_viewmode)
		{
			case 	ViewMode.CardList:
			case 	ViewMode.CooperationList:
				henseiList.SetmSortAndFilterHavingCardAfterAction (null);
				sortDialog.OpenDialog(henseiList);
				break;

			case	ViewMode.EquipList:
				equipList.SetmSortAndFilterHavingCardAfterAction (null); 
				equipSortDialog.OpenDialog(equipList);
				break;
		}
	}

	void OpenFilterDialog()
	{
		switch (_viewmode)
		{
			case 	ViewMode.CardList:
			case 	ViewMode.CooperationList:
				// After filtering, the list is rebuilt with aReset false so the chosen filters
				// stay.
				System.Action<List<ItemObjBase>> MonGo = delegate(List<ItemObjBase> list)
				{
					_MonsterFilterAfter (false);
					return;
				};

				henseiList.SetmSortAndFilterHavingCardAfterAction (MonGo);
				filterDialog.OpenDialog(henseiList);
				break;

			case 	ViewMode.EquipList:
				System.Action<List<ItemObjBase>> EquGo = delegate (List<ItemObjBase> list)
				{
					_EquipFilterAfter (false);
					return;
				};

				equipList.SetmSortAndFilterHavingCardAfterAction (EquGo);
				equipFilterDialog.OpenDialog(equipList);
				break;
		}
	}

	IEnumerator coroutine_OnCloseHenseiMenu()
	{
		// Sends the save, waits 0.2 s, then polls LoadBase.isLoading every 0.1 s. Only then does
		// it run the stored transition once, clear it and release mBlockMultipleCall.
		OnSetDeckData();
		yield return new WaitForSeconds( 0.2f );
		while(LoadBase.isLoading()) 
		{
			yield return new WaitForSeconds( 0.1f );
		}
		if (mAct_Transition != null) 
		{
			mAct_Transition();
			mAct_Transition = null;
		}
		mBlockMultipleCall = false;
		yield break;
	}

	/// <summary>
	/// Both fields are static, so the pending transition and the block flag are shared by every
	/// instance of this class.
	/// </summary>
	static System.Action mAct_Transition;
	static bool mBlockMultipleCall = false;
	/// <summary>
	/// Returns true when it takes over: it starts a save when OK is enabled, or otherwise shows a
	/// dialog. The dialog's first button closes it and passes the transition to
	/// DialogController.setActive. The second resets the lobby footer toggle to the current state
	/// and stays. Either button releases the block. Returns false when nothing has changed.
	/// </summary>
	bool OnCloseHenseiMenu(System.Action transition)
	{
		// The transition is stored before the block check, so a repeated call while a save or
		// dialog is pending replaces what runs at the end.
		mAct_Transition = transition;
		if(mBlockMultipleCall)
			return true;
		// 編成が変更されたかチェック
		if(CheckChangeNowDeckData())
		{
			mBlockMultipleCall = true;
			if(henseiTopMenu != null)
			{
				if(henseiTopMenu.GetOkButtonEnable())
				{
					StartCoroutine(coroutine_OnCloseHenseiMenu());
					return true;
				}
			}
			// Entries 0 and 1 are the dialog lines; entries 2 and 3 are the texts of the first and
			// second buttons.
			string[] messages = Messages.get(this.transform, "MonsterHensei.UndeterminedAlert").Split(',');
			Dictionary<DialogController.selector, DialogController.Customize> buttons = new Dictionary<DialogController.selector, DialogController.Customize>();
			buttons.Add(DialogController.selector.FIRST, new DialogController.Customize{text = messages[2], action = () => {
				if(mAct_Transition != null)
				{
					DialogController.setActive( false, mAct_Transition);
					mAct_Transition = null;
				}else{
					DialogController.setActive( false, null);
				}
				mBlockMultipleCall = false;
			}});
			buttons.Add(DialogController.selector.SECOND, new DialogController.Customize{text = messages[3], action = () => {
				UIToggleChanger.ChangeLobbyFooterToggle(LLState_Base<Lobby>.currentChildState.ToString());
				DialogController.setActive( false, null);
				mBlockMultipleCall = false;
			}});
			DialogController.setActive(new string[] {messages[0], messages[1]}, buttons, DialogRequestManager.Request.RequestType.message);
			return true;
		}

		return false;
	}

	void OpenAlertDialog_SameCharacterAlert()
	{
		string[] messages = Messages.get(this.transform, "MonsterHensei.SameCharacterAlert").Split(',');
		Dictionary<DialogController.selector, DialogController.Customize> buttons = new Dictionary<DialogController.selector, DialogController.Customize>();
		buttons.Add(DialogController.selector.THIRD, new DialogController.Customize{text = messages[2], action = () => {
			DialogController.setActive( false, null);
		}});
		DialogController.setActive(new string[] {messages[0], messages[1]}, buttons, DialogRequestManager.Request.RequestType.message);
	}

	void OpenAlertDialog_CostOverAlert()
	{
		string[] messages = Messages.get(this.transform, "MonsterHensei.CostOverAlert").Split(',');
		Dictionary<DialogController.selector, DialogController.Customize> buttons = new Dictionary<DialogController.selector, DialogController.Customize>();
		buttons.Add(DialogController.selector.THIRD, new DialogController.Customize{text = messages[2], action = () => {
			DialogController.setActive( false, null);
		}});
		DialogController.setActive(new string[] {messages[0], messages[1]}, buttons, DialogRequestManager.Request.RequestType.message);
	}

	protected override void awakeControll()
	{
		// Starts the machine in the prefab-wait step.
		step = HenseiStep.WaitPrefabLoad;
	}

	protected override void startControll()
	{

	}

	protected override void updateControll()
	{
		// Called each frame. Each Req case builds one request and moves straight to a Wait step,
		// so a request is built only once.
		switch (step)
		{
			case	HenseiStep.WaitPrefabLoad:
				// Only the list and detail prefab sets gate the start of initialization.
				if (IsReadyListPrefab && IsReadyDetailPrefab)
				{
					step = HenseiStep.ListInit;
					listInitStep = ListInitStep.Start;
				}
				break;

			case	HenseiStep.ListInit:
				if (InitList())
				{
					// When the lobby state has requestGetDeck set, a full deck load starts, and
					// OnCloseHenseiMenu is registered as the lobby's transition predicate.
					LLState_Lobby_MonsterHensei state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterHensei>();
					if (state.requestGetDeck) 
					{
						APEvent_Lobby.InterPredicate = OnCloseHenseiMenu;
						step = HenseiStep.ReqSetDeckMenu;
						state.requestGetDeck = false;
					} else {
						step = HenseiStep.Running;
						LoadBase.isLoading(false, "MonsterMenuLoading");
					}
				}
				break;

			case 	HenseiStep.ReqSetDeckMenu:
				// Waits until SetHenseiTopMenu has supplied the top menu before starting the load
				// coroutine.
				if (henseiTopMenu != null)
				{
					step = HenseiStep.WaitSetDeckMenu;
					StartCoroutine(this.SetDeckData());
				}
				break;

			case	HenseiStep.WaitSetDeckMenu:
				break;

			case 	HenseiStep.EndSetDeckMenu:
				step = HenseiStep.Running;
				// The MonsterMenuLoading flag is turned off here, and also on the no-load branch
				// of ListInit.
				LoadBase.isLoading(false, "MonsterMenuLoading");
				int temp = (CheckChangeNowDeckData() ? 0 : 1); 
				APEvent_Lobby_MonsterHensei.ChangeWarpViewMode (temp != 0);
				break;

			case	HenseiStep.Running:
				{
					LLState_Lobby_MonsterHensei state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_MonsterHensei>();
					// A new deck-load request while running returns to the menu and clears the
					// list filters before reloading.
					if (state.requestGetDeck) 
					{

						APEvent_Lobby.InterPredicate = OnCloseHenseiMenu;
						step = HenseiStep.ReqSetDeckMenu;
						SetViewMode(ViewMode.HenseiMenu);
						if (henseiList != null) 
						{
							henseiList.ResetFilterFlag();
						}
						state.requestGetDeck = false;
					}
				}
				break;

			case 	HenseiStep.ReqSetDeckData:
				{
					if(ljSetDeckData != null)
					{
						Destroy(ljSetDeckData);
					}
					ljSetDeckData = base.gameObject.AddComponent<LoadJsons_SetDeckData>();
					// The request takes the deck id and every slot as strings from listDeck, which
					// ReqSetDeckData updated beforehand.
					ljSetDeckData.deck_id = listDeck[nowDeckIndex].deckId.ToString();
					ljSetDeckData.user_inventory_ids.Clear();
					ljSetDeckData.onFinish = OnFinishSetDeckData;
					for (int i = 0; i < Define._deck_unit_num; ++i)
					{
						ljSetDeckData.user_inventory_ids.Add(listDeck[nowDeckIndex].deckData[i].ToString());
					}
					for (int i = 0; i < Define._deck_equip_num; ++i)
					{
						ljSetDeckData.user_equip_ids.Add(listDeck[nowDeckIndex].equip_deck_data[i].ToString());
					}
					step = HenseiStep.WaitSetDeckData;
				}
				break;
			
			case 	HenseiStep.ReqSetMainDeck:
				{
					if(ljSetMainDeck != null)
					{
						Destroy(ljSetMainDeck);
					}

					// Main-deck request for the current page; its callback records the new main
					// deck.
					ljSetMainDeck = base.gameObject.AddComponent<LoadJsons_SetMainDeck>();
					ljSetMainDeck.deck_id = listDeck[nowDeckIndex].deckId.ToString();
					ljSetMainDeck.onFinish = OnFinishSetMainDeck;
					step = HenseiStep.WaitSetMainDeck;
				}
				break;
			
			case	HenseiStep.ReqResetDeckData:
				{
					if(ljSetDeckData != null)
					{
						Destroy(ljSetDeckData);
					}
					// A reset sends the deck id with an empty inventory list.
					ljSetDeckData = base.gameObject.AddComponent<LoadJsons_SetDeckData>();
					ljSetDeckData.deck_id = listDeck[nowDeckIndex].deckId.ToString();
					ljSetDeckData.user_inventory_ids.Clear();
					ljSetDeckData.onFinish = OnFinishSetDeckData;
					step = HenseiStep.WaitResetDeckData;
				}
				break;

			case	HenseiStep.ReqSetDeckDataWithSetMainDeck:
				{
					if(ljSetDeckData != null)
					{
						Destroy(ljSetDeckData);
					}
					ljSetDeckData = base.gameObject.AddComponent<LoadJsons_SetDeckData>();
					ljSetDeckData.deck_id = listDeck[nowDeckIndex].deckId.ToString();
					ljSetDeckData.user_inventory_ids.Clear();
					ljSetDeckData.onFinish = OnFinishSetDeckDataNextSetMainDeck;
					
					for (int i = 0; i < Define._deck_unit_num; ++i)
					{
						ljSetDeckData.user_inventory_ids.Add(listDeck[nowDeckIndex].deckData[i].ToString());
					}
					for (int i = 0; i < Define._deck_equip_num; ++i)
					{
						ljSetDeckData.user_equip_ids.Add(listDeck[nowDeckIndex].equip_deck_data[i].ToString());
					}
					step = HenseiStep.WaitSetMainDeckAndDeckData;
				}

				break;

			case	HenseiStep.ReqReleaceData:
				LoadJsons_ResetDeckData ljReleace = base.gameObject.AddComponent<LoadJsons_ResetDeckData>();
				// deck_id is the page index plus one. onFinish restores Running and calls
				// ChangeWarpViewMode with true.
				ljReleace.deck_id = (releaceDeckId + 1);
				ljReleace.onFinish += () =>
				{

					// チーム編成の炎エフェクト処理
					APEvent_Lobby_MonsterHensei.ChangeWarpViewMode (true);

					step = HenseiStep.Running;
				};
				step = HenseiStep.WaitReqReleaceData;
				break;
			
		}
	}

	protected override void destroyControll()
	{

	}
	/// <summary>
	/// Only DetailMode.Normal changes the view; Evolution does nothing here.
	/// </summary>
	protected override void SetDetailView(DetailMode mode)
	{
		switch(mode)
		{
			case DetailMode.Normal:
				SetViewMode(ViewMode.NormalCardDetail);
				break;
			case DetailMode.Evolution:
				break;
		}
	}

	void ToXml_SetObject(VALVORIASendMessageTelegram args)
	{
		// The parameter is a name, optionally followed by a bool for the active state, and
		// bool.Parse throws on any other text. Recognized objects are stored both here and in the
		// static fields of APEvent_Lobby_MonsterHensei.
		string[] parameters = args.Parameter.Split(',');
		if (parameters.Length > 1)
		{
			args.gameObject.SetActive(bool.Parse(parameters[1]));
		}
		switch (parameters[0])
		{
		case	"bg":
			APEvent_Lobby_MonsterHensei.mObject_Bg = mObject_Bg = args.gameObject;
			break;
		case	"wrap_view":
			APEvent_Lobby_MonsterHensei.mObject_WarpView = mObject_WarpView = args.gameObject;
			break;
		}
	}
}
