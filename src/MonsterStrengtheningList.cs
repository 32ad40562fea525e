/*
 * Lists the player's monster cards for strengthening in one of two modes: picking a base unit, or
 * picking up to material_max material units. Taps and long presses are routed by listMode.
 * Material picks fill a row of numbered select marks, and selectMarkJoin holds each slot's join by
 * index so marks can be relinked to card controls after cards are rebuilt. CardBaseSetting
 * disables cards that cannot be picked. The OK path hands the picked joins and card controls to
 * the MonsterStrengthening root, and two auto-choice helpers pick materials by fixed rules.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MaterialMenu = MonsterStrengtheningMaterialListTopMenu;

public class MonsterStrengtheningList : TrnMonsterListBase
{
	/// <summary>
	/// Holds the inventory ids used in any deck, without duplicates. CangeViewItem rebuilds it, and
	/// material selection, auto choice and the limit-break filter exclude these ids.
	/// </summary>
	[SerializeField]
	List<int> myDeckUseInventoryIds = new List<int> ();
	
	[SerializeField]
	MonsterJoin base_mj;
	
	public enum SelectMode
	{
		None,
		BaseSelect,
		MaterialSelect,
	}
	
	/// <summary>
	/// The master type field is cast to this enum. Any other type value passes neither mode's
	/// filter.
	/// </summary>
	enum MstTypeCode
	{
		chara = 0,
		cristal = 1,
	}
	
	[SerializeField]
	SelectMode lastListMode;
	
	[SerializeField]
	SelectMode listMode = SelectMode.BaseSelect;
	
	[SerializeField]
	MonsterStrengthening strengtheningRoot;
	
	[SerializeField]
	MaterialMenu strengtheningMaterialListMenu;
	
	/// <summary>
	/// Sets how many select marks CreateSelectMark builds. The value is read from
	/// MonsterStrengthening on each access.
	/// </summary>
	public int material_max{
		get{ return MonsterStrengthening.material_max;}
	}
	
	/// <summary>
	/// Numbered markers, one per material slot, each holding the card control picked for that slot
	/// or null.
	/// </summary>
	[SerializeField]
	List<MonsterStrengthSelectCard> selectMark;
	
	/// <summary>
	/// In BaseSelect mode, any card whose inventory id matches one of these joins is disabled.
	/// </summary>
	List<MonsterJoin> mCheckMaterialList = new List<MonsterJoin> ();
	
	public void SetCheckMaterialList (List<MonsterJoin> List)
	{
		mCheckMaterialList = List;
	}
	
	/// <summary>
	/// Runs parallel to selectMark by index. It keeps each slot's join even after card controls are
	/// rebuilt, so SetLinkMaterialUnitCardInfo and the link coroutine can match a slot with its new
	/// card.
	/// </summary>
	[SerializeField]
	List<MonsterJoin> selectMarkJoin;
	
	[SerializeField]
	List<MstMonster> msortlist;
	
	public SelectMode ListMode{
		get{ return listMode; }
	}
	
	public void SetView (bool flag)
	{
		SetView2(flag,flag);
	}
	
	/// <summary>
	/// When aReset is false, the current material picks survive the list being shown again; the
	/// menu is refreshed either way when shown.
	/// </summary>
	public void SetView2 (bool flag, bool aReset)
	{
		NGUITools.SetActive (this.gameObject, flag);
		
		if (flag) {
			if(aReset)
			{
				ResetMultiSelect ();
			}
			UpdateListMenu ();
		}
	} // SetView2 ()
	
	public void SetReceiver (MonsterStrengthening root, MaterialMenu materialMenu)
	{
		strengtheningRoot = root;
		strengtheningMaterialListMenu = materialMenu;
	} // SetReceiver ()
	
	public void SetSelectMode (SelectMode mode, Object prefabCard)
	{
		// Only a change to a different mode clears lastmonsterjoin; setting the same mode again
		// keeps it.
		if (listMode != mode) {
Debug.Log ("...reset monster join @ SetSelectMode  {0}, itemcount : {1}", lastListMode, itemBases.Count);
			lastmonsterjoin = null;
		}
		
		lastListMode = listMode;
		listMode = mode;
		
		CangeViewItem (prefabCard);
	} // SetSelectMode ()
	
	/// <summary>
	/// Builds material_max marks under the grid, numbered 1 to material_max and hidden, each with a
	/// null join. A null prefab leaves the existing lists as they are.
	/// </summary>
	public void CreateSelectMark (Object prefabSelect)
	{
		if (prefabSelect) {
			selectMark = new List<MonsterStrengthSelectCard> ();
			selectMarkJoin = new List<MonsterJoin> ();
			
			for (int i = 0; i < material_max; i++) {
				GameObject obj = Instantiate (prefabSelect) as GameObject;
				SetParent (obj, uiGrid.transform);
				
				selectMark.Add (obj.AddComponent<MonsterStrengthSelectCard> ());
				selectMarkJoin.Add (null);
			}
			
			for (int i = 0; i < selectMark.Count; i++) {
				selectMark [i].SetValue (i + 1);
				selectMark [i].SetView (false);
			}
		}
	} // CreateSelectMark ()
	
	/// <summary>
	/// Clears every mark's card control and every slot's join but keeps both list sizes. Either
	/// list may still be null before CreateSelectMark.
	/// </summary>
	public void ResetMultiSelect ()
	{
		if (null != selectMark) {
			foreach (var mark in selectMark) {
				mark.SetCardControll (null);
			}
		}
		
		if (null != selectMarkJoin) {
			for (int i = 0; i < selectMarkJoin.Count; i++) {
				selectMarkJoin [i] = null;
			}
		}
	} // ResetMultiSelect ()
	
	public List<MonsterStrengthSelectCard> GetSelectMark ()
	{
		return selectMark;
	}
	
	public MonsterJoin GetBaseMonsterJoin()
	{
		return base_mj;
	}
	
	public void SetBaseMonsterJoin(MonsterJoin mj)
	{
		base_mj = mj;
	}
	
	/// <summary>
	/// Clears all slots, then with a non-null list starts relinking marks to the shown cards. With
	/// setClick, each card's OnView handler puts the card into the slot at its id's position in
	/// list. For example, with list {42, 7} the card with id 7 goes to slot index 1.
	/// </summary>
	public void ResetMaterialUnitCardInfo (List<int> list, bool setClick = false)
	{
		ResetMultiSelect ();
		
		UpdateListMenu ();
		
		if (null == list) {
			return;
		}
		
		UpdateListMenu ();
		
		LinkMaterialUnitCardInfo (itemBases);
		
		if (setClick) {
			List<int> listIds = list;
			foreach (CardObjBase card in itemBases) {
				card.OnView = (s) =>
				{
					// A card shown outside MaterialSelect keeps its handler, so the handler can
					// still run on a later showing.
					if (listMode != SelectMode.MaterialSelect) return;
					
					int id = s.uiCardControll.monsterJoin.trn.userInventoryId;
					if(listIds.Contains(id))
					{
						OnCardClick_MaterialSelect_SetIndex(listIds.IndexOf(id),s.uiCardControll,true);
					}
					
					// The handler replaces itself after its first run in MaterialSelect, so later
					// showings do not toggle the card again.
					s.OnView = (ss)=>{};
					
					return;
				};
			}
		}
	}
	
	//----- リストに入っているものから選択する -----
	public void ResetMaterialUnitCardInfoNow (List<int> list, bool setClick = false)
	{
		// Unlike the deferred version, this selects at once. Each id in list order is toggled
		// through OnCardClick_MaterialSelect and fills the first empty slot. A repeated id would
		// be toggled off again.
		ResetMultiSelect ();
		
		UpdateListMenu ();
		
		if (null == list) {
			return;
		}
		
		UpdateListMenu ();
		
		LinkMaterialUnitCardInfo (itemBases);
		
		foreach(var id in list)
		{
			// First throws when no shown card has the id, so every id in list must belong to a
			// shown card.
			var card = itemBases.Where(c=>(c as CardObjBase).monsterJoin.trn.userInventoryId == id).First() as CardObjBase;
			
			if(list.Contains(card.uiCardControll.monsterJoin.trn.userInventoryId))
			{
				OnCardClick_MaterialSelect(card.uiCardControll);
			}
		}
	}
	
	/// <summary>
	/// For each card with a join, checks every mark that already holds a card control and compares
	/// the slot's saved join with the card's join. On a match it waits until the card object is
	/// active in the hierarchy, then points the mark at the UICardControll found among the card's
	/// children.
	/// </summary>
	public static IEnumerator coroutine_LinkMaterialUnitCardInfo (List<MonsterStrengthSelectCard> aSelectMark, List<MonsterJoin> aSelectMarkJoin, List<ItemObjBase> aList)
	{
		int index = 0;
		
		int count = 0;
		
		foreach (var ucc in aList)
		{
			CardObjBase cardbase = aList[count] as CardObjBase;
			
			if (cardbase.monsterJoin != null)
			{
				count++;
				
				for (index = 0; index < aSelectMark.Count; index++) {
					MonsterStrengthSelectCard mark = aSelectMark [index];
					
					if (mark == null)
						continue;
					
					if (mark.uiCardControll == null)
						continue;
					
					MonsterJoin markJoin = aSelectMarkJoin [index];
					
					if (markJoin == cardbase.monsterJoin) {
						
						while(cardbase.gameObject.activeInHierarchy == false)
						{
							// Waiting here suspends the whole walk, so later cards are not
							// examined until this one becomes active.
							yield return true;
						}
						
						// View状態で表示されてない可能性があるので、その場合は設定しない
						UICardControll trg = cardbase.gameObject.GetComponentInChildren<UICardControll>();
						
						if(cardbase.gameObject.activeInHierarchy == true){
							aSelectMark [index].SetCardControll (trg);
						}
					}
				}
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// Points the first slot whose saved join is this join at ctr. CardBaseSetting calls this as
	/// cards are built, so marks follow the new card controls.
	/// </summary>
	void SetLinkMaterialUnitCardInfo (MonsterJoin join, UICardControll ctr)
	{
		if (selectMarkJoin.Contains (join)) {
			for (int i = 0; i < selectMark.Count; i++) {
				if (selectMarkJoin [i] == join) {
					selectMark [i].SetCardControll (ctr);
					break;
				}
			}
		}
	} // SetLinkMaterialUnitCardInfo ()
	
	public void LinkMaterialUnitCardInfo (List<ItemObjBase> aList)
	{
		// The relink runs as a coroutine on the BackGroundFrame instance and may finish frames
		// after this method returns.
		BackGroundFrame.getInstance().StartCoroutine(coroutine_LinkMaterialUnitCardInfo(selectMark, selectMarkJoin, aList));
	}

	void CangeViewItem (Object prefabCard)
	{
		var decks = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll ();
		
		// Cleared first, so decks that no longer list a member stop excluding it.
		myDeckUseInventoryIds.Clear ();
		foreach (var deck in decks) {
			foreach (var memberId in deck.Value.deckData) {
				if (!myDeckUseInventoryIds.Contains (memberId)) {
					myDeckUseInventoryIds.Add (memberId);
				}
			}
		}
		
		UpdateHavingCardInfo (prefabCard);
	}
	
	void UpdateListMenu ()
	{
		if (strengtheningMaterialListMenu != null) {
			strengtheningMaterialListMenu.ReqUpdateListMenu ();
		}
	} // UpdateListMenu ()
	
	public void OnResetButton ()
	{
		ResetMultiSelect ();
		
		UpdateListMenu ();
	} // OnResetButton ()
	
	/// <summary>
	/// Collects the joins of filled marks in slot order, clearing each card's new mark and flag,
	/// and passes them to the root. It then passes the matching card controls in the same order.
	/// </summary>
	void OnOkButton ()
	{
		List<MonsterJoin> list = new List<MonsterJoin> ();
		
		foreach (var mark in selectMark) {
			if (mark.uiCardControll != null) {
				if (mark.uiCardControll.monsterJoin != null) {
					mark.uiCardControll.UpdateNewMark ();
					UpdateCardNewFlag (mark.uiCardControll.monsterJoin.trn.inventoryId);
					list.Add (mark.uiCardControll.monsterJoin);
				}
			}
		}
		
		if (list.Count <= selectMark.Count) {
			strengtheningRoot.SelectMaterialUnit (list.ToArray ());
		}
		
		// --------------------------------------------------
		
		List<UICardControll> ucc_list = new List<UICardControll> ();
		ucc_list.Clear ();
		
		foreach (var mark in selectMark) {
			if (mark.uiCardControll != null) {
				if (mark.uiCardControll.monsterJoin != null) {
					ucc_list.Add (mark.uiCardControll);
				}
			}
		}
		
		strengtheningRoot.SetMaterialUnitCardInfo (ucc_list.ToArray ());
	} // OnOkButton ()
	
	protected override void awakeControll ()
	{
		base.awakeControll ();
	} // awakeControll ()
	
	protected override void startControll ()
	{
		base.startControll ();
	} // startControll ()
	
	protected override void updateControll ()
	{
		base.updateControll ();
	} // updateControll ()
	
	protected override void destroyControll ()
	{
		base.destroyControll ();
	} // destroyControll ()
	
	//----- 素材に選択されたときの処理 -----
	public void OnCardClick_MaterialSelect (UICardControll ucc, bool joinSet = true)
	{
		List<UICardControll> list = selectMark.Select (c => c.uiCardControll).ToList ();
		
		if (list.Remove (ucc)) {
			int i = 0;
			for (; i < list.Count; i++) {
				selectMark [i].SetCardControll (list [i]);
				
				if (joinSet) {
					if (null == list [i]) {
						selectMarkJoin [i] = null;
					} else {
						selectMarkJoin [i] = list [i].monsterJoin;
					}
				}
			}
			
			for (; i < selectMark.Count; i++) {
				selectMark [i].SetCardControll (null);
				
				if (joinSet) {
					selectMarkJoin [i] = null;
				}
			}
		} else {
			for (int i = 0; i < selectMark.Count; i++) {
				if (selectMark [i].uiCardControll == null) {
					selectMark [i].SetCardControll (ucc);
					
					if (joinSet) {
						selectMarkJoin [i] = ucc.monsterJoin;
					}
					
					break;
				}
			}
		}
		
		UpdateListMenu ();
	} // OnCardClick_MaterialSelect ()
	
	//----- 素材に選択されたときの処理 指定位置に入れるverだよ！ -----
	public void OnCardClick_MaterialSelect_SetIndex (int index, UICardControll ucc, bool joinSet = true)
	{
		List<UICardControll> list = selectMark.Select (c => c.uiCardControll).ToList ();
		
		if (list.Remove (ucc)) {
			{
				selectMark [index].SetCardControll (list [index]);
				
				if (joinSet) {
					if (null == list [index]) {
						selectMarkJoin [index] = null;
					} else {
						selectMarkJoin [index] = list [index].monsterJoin;
					}
				}
			}
			
			selectMark [index].SetCardControll (null);
			
			if (joinSet) {
				selectMarkJoin [index] = null;
			}
		} else {
			if (selectMark [index].uiCardControll == null) {
				selectMark [index].SetCardControll (ucc);
				
				if (joinSet) {
					selectMarkJoin [index] = ucc.monsterJoin;
				}
				
			}
		}
		
		UpdateListMenu ();
	} // OnCardClick_MaterialSelect_SetIndex ()
	
	/// <summary>
	/// Ignored when there is no root or the card lacks a join or trn. In BaseSelect the tapped join
	/// becomes base_mj, its new flag is cleared and the root is told. In MaterialSelect the tap
	/// toggles a slot.
	/// </summary>
	protected override void OnCardClick (UICardControll ucc)
	{
		if (null != strengtheningRoot) {
			if (null != ucc.monsterJoin && null != ucc.monsterJoin.trn) {
				switch (listMode) {
				case SelectMode.BaseSelect:
					base_mj = ucc.monsterJoin;
					ucc.UpdateNewMark ();
					UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
					strengtheningRoot.SelectBaseUnit (ucc.monsterJoin);
					
					APEvent_PlayerGuide.OnPlayerGuide(".PGuide_Menu_Strengthening",true,null);
					break;
				case SelectMode.MaterialSelect:
					OnCardClick_MaterialSelect (ucc);
					break;
				}
			}
		}
	} // OnCardClick ()
	
	/// <summary>
	/// Serves as the OK action of the detail view opened by a long press. It replays the kept card
	/// as a tap only when the long press marked it selectable. For materials it also calls
	/// GoToMaterialList_3. The mj argument is not read.
	/// </summary>
	public void SetSelectCooperation (MonsterJoin mj)
	{
		switch(APEvent_Lobby_MonsterKyouka.mode){
		case APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk:
			OnCardClick(APEvent_Lobby_MonsterKyouka.keepUcc);
			break;
		case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
			OnCardClick(APEvent_Lobby_MonsterKyouka.keepUcc);
			strengtheningRoot.GoToMaterialList_3();
			
			break;
		}
	}
	
	/// <summary>
	/// Returns true only when ucc is not already picked, is not CantSelect, and at least one slot
	/// is empty.
	/// </summary>
	public bool isSelect(UICardControll ucc)
	{
		List<UICardControll> list = selectMark.Select (c => c.uiCardControll).ToList ();
		int index = list.IndexOf(ucc);
		
		if (index < 0)
		{
			if(ucc.CantSelect) return false;
			
			for (int i = 0; i < selectMark.Count; i++) {
				if (selectMark [i].uiCardControll == null) {
					return true;
				}
			}
		}
		
		return false;
	} // isSelect ()
	
	public bool isSelectBase(UICardControll ucc)
	{
		if (null == ucc ) {
			return false;
		} else {
			
			if(ucc.CantSelect) return false;
			
			return true;	
		}
	}
	
	/// <summary>
	/// Stores ucc in APEvent_Lobby_MonsterKyouka and sets the plain or OK variant of its mode by
	/// whether the card can be picked now; other modes are left as they are. It then opens the
	/// detail view with SetSelectCooperation as the OK action, which acts on that mode.
	/// </summary>
	protected override void OnCardLongPress (UICardControll ucc)
	{
		if (null != strengtheningRoot) {
			if (null != ucc.monsterJoin && null != ucc.monsterJoin.trn) {
				APEvent_Lobby_MonsterKyouka.keepUcc = ucc;
				
				switch(APEvent_Lobby_MonsterKyouka.mode){
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial:
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK:
					
					if(isSelect(ucc))
					{
						APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterialOK;
					}
					else
					{
						APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectMaterial;
					}
					
					break;
				case APEvent_Lobby_MonsterKyouka.KDMode.SelectBase:
					
					if(isSelectBase(ucc))
					{
						APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectBaseOk;
					}
					else
					{
						APEvent_Lobby_MonsterKyouka.mode = APEvent_Lobby_MonsterKyouka.KDMode.SelectBase;
					}
					
					break;
				}
				
				strengtheningRoot.SetNormalDetailOkAction (SetSelectCooperation);
				ucc.UpdateNewMark ();
				UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
				strengtheningRoot.SelectUnitDetail (ucc.monsterJoin, NormalCardDetail.ViewMode.Kyouka);
			}
		}
		
	} // OnCardLongPress ()
	
	#region Filter
	
	/// <summary>
	/// Narrows the base filter by master type: BaseSelect keeps characters only, and MaterialSelect
	/// keeps characters and crystals. A join with no mst keeps the base result.
	/// </summary>
	protected override bool CheckFilter (MonsterJoin mj)
	{
		bool flag = base.CheckFilter (mj);
		
		if (flag && mj.mst != null) {
			switch (listMode) {
			case SelectMode.BaseSelect:
				flag = (MstTypeCode.chara == (MstTypeCode)mj.mst.type);
				break;
			case SelectMode.MaterialSelect:
				flag = (MstTypeCode.chara == (MstTypeCode)mj.mst.type) ||
					(MstTypeCode.cristal == (MstTypeCode)mj.mst.type);
				break;
			}
		}
		
		return flag;
	} // CheckFilter ()
	
	#endregion
	
	protected override void CardBaseSetting (ref CardObjBase cardBase)
	{
		base.CardBaseSetting (ref cardBase);
		
		MonsterJoin mj = cardBase.monsterJoin;
		
		switch (listMode) {
		case SelectMode.BaseSelect :
			// キャラの場合
			bool isOverLevel = false;
			bool isOverBreakCount = false;
			bool isSameCardektra = false;
			
			if (null != mj && null != mj.mst && null != mj.trn) {
				// The cap depends on the limit-break count through UtilityGame.CalcMaxLv.
				isOverLevel = mj.trn.level >= UtilityGame.CalcMaxLv (mj.mst.level_max, mj.trn.limitbreakCount);
				isOverBreakCount = mj.trn.limitbreakCount >= mj.mst.max_limitbreak_count;

				if (null != mCheckMaterialList && mCheckMaterialList.Count > 0) {
					foreach (var checkMJ in mCheckMaterialList)
					{
						if (mj.trn.userInventoryId == checkMJ.trn.userInventoryId)
						{
							isSameCardektra = true;
						}
					}
				}
			}
			
			UICardControll ucc1 = cardBase.uiCardControll;
			if (null != ucc1) {
				// A base is blocked only when level and limit-break count are both at cap. For
				// example, a card at max level with a limit break left stays selectable. It is
				// also blocked when it appears in mCheckMaterialList.
				ucc1.SetPossibleClick (!((isOverLevel && isOverBreakCount) || isSameCardektra));
				ucc1.CantSelect = (isOverLevel && isOverBreakCount) || isSameCardektra;
			}
			
			break;
		case SelectMode.MaterialSelect :
			bool isSameBase = false;
			bool isUsingDeck = false;
			bool isLocked = false;
			bool isCooperation = false;
				
			if (null != mj && null != mj.mst && null != mj.trn) {
				// This line requires base_mj and its trn whenever the card has mj, mst and trn.
				isSameBase = mj.trn.userInventoryId == (base_mj.trn.userInventoryId);
				isUsingDeck = myDeckUseInventoryIds.Contains (mj.trn.userInventoryId);
				isLocked = mj.trn.locked;
				
				isCooperation = LoadJsons_SetCooperation.IsCooperationInventory (mj.trn.userInventoryId);
			}
			
			UICardControll ucc2 = cardBase.uiCardControll;
			if (null != ucc2) {
				// Any one of the four conditions disables the card.
				ucc2.SetPossibleClick (!(isSameBase || isUsingDeck || isLocked || isCooperation));
				ucc2.CantSelect = isSameBase || isUsingDeck || isLocked || isCooperation;
				// Relinks a slot that saved this join to the newly built card control.
				SetLinkMaterialUnitCardInfo (mj, ucc2);
			}
			
			break;
		}
	} // CardBaseSetting ()
	
	//----- おまかせ選択 -----
	public List<CardObjBase> GetAutoChoiceMaterial ()
	{
		List<CardObjBase> cardlist = new List<CardObjBase>();
		
		// Deck members are skipped here by the inventory id of each shown card, and each card
		// keeps the join it is already bound to.
		List<int> decksIDs = DeckDataGetter.GetAllDeckMenberIds();
		
		MonsterJoin[] joins = MonsterManager.JoinOfHaving ().ToArray ();
		
		int HavingJoincount = 0;
		
		foreach (var card in itemBases)
		{
			// The walk stops after as many shown cards as held joins, because the counter rises
			// once per card.
			if(joins.Length <= HavingJoincount)
			{
				Debug.LogWarning("list : {0} / {1}", joins.Length, HavingJoincount);

				break;
			}
			
			CardObjBase JoinsCardbase = card as CardObjBase;
			
			if(null != JoinsCardbase.monsterJoin && null != JoinsCardbase.monsterJoin.trn && decksIDs.Contains(JoinsCardbase.monsterJoin.trn.userInventoryId))
			{
				HavingJoincount++;
			}
			else
			{
				HavingJoincount++;
				
				MonsterJoin mj = JoinsCardbase.monsterJoin;
				
				if (null == mj || null == mj.mst || null == mj.trn) { continue;}
				
				if (mj.trn.userInventoryId == (base_mj.trn.userInventoryId))	{ continue;}
				
				if (myDeckUseInventoryIds.Contains (mj.trn.userInventoryId)) { continue;}
				
				if (mj.trn.locked) { continue;}
				
				if (LoadJsons_SetCooperation.IsCooperationInventory (mj.trn.userInventoryId))	{ continue;}
				
				if (mj.trn.level > 1) { continue;}
				
				if (mj.mst.rare >= Define._RareGacha) { continue;}
				
				cardlist.Add(card as CardObjBase);
			}
		}
		
		// With zero or one candidate, the list is returned as is, without the cap or the priority
		// passes.
		if (cardlist.Count < 2) { return cardlist;}
		
		List<CardObjBase> AutoChoiceList = new List<CardObjBase> ();
		
		// The second sort becomes the primary key. Because LINQ ordering is stable, cards stay in
		// ascending rarity within each type, so crystals (type 1) come before characters (type 0),
		// lowest rarity first.
		var sortlist = cardlist.OrderBy (c => c.monsterJoin.mst.rare).OrderByDescending (c => c.monsterJoin.mst.type).ToList ();
		
		System.Func<bool> isMax = () => AutoChoiceList.Count >= Define._strengthening_material_max;
		
		System.Func<int, bool> isUsing = (int id) => AutoChoiceList.Where (c => c.monsterJoin.trn.userInventoryId == id).Count () > 0;
		
		// One pass adds each unused matching card and stops at the cap. A negative CheckUnitType
		// means any attribute, and a negative MaterialType means any type.
		System.Action<int, int> checkAdd = (CheckUnitType, MaterialType) =>
		{
			foreach (var card in sortlist) {
				
				MonsterJoin mj = card.monsterJoin;
				
				if (null == mj || null == mj.mst || null == mj.trn) { continue;}
				
				if(isUsing (mj.trn.userInventoryId))	{ continue;}
				
				if (CheckUnitType < 0 &&
					mj.mst.type == MaterialType) {
					
					AutoChoiceList.Add (card);
				} else if (mj.mst.attribute == CheckUnitType &&
							MaterialType < 0) {
					
					AutoChoiceList.Add (card);
				} else if (mj.mst.attribute == CheckUnitType &&
							mj.mst.type == MaterialType) {
					
					AutoChoiceList.Add (card);
				}
				
				if (isMax ()) break;
			}
		};
		
		// Each pass runs only while the cap is unmet. Because isUsing skips cards already chosen,
		// a same-attribute crystal taken in the first pass is not added again in the third.
		if (!isMax ()) checkAdd (base_mj.mst.attribute, (int)MstTypeCode.cristal);	// 属性・媒体素材
		if (!isMax ()) checkAdd (base_mj.mst.attribute, (int)MstTypeCode.chara);	// 属性・キャラ素材
		if (!isMax ()) checkAdd (-1, (int)MstTypeCode.cristal);						// 全属性・媒体素材
		if (!isMax ()) checkAdd (-1, (int)MstTypeCode.chara);						// 全属性・キャラ素材
		
			return AutoChoiceList;
	}
	
	/// <summary>
	/// Returns every held join that passes the limit-break filter, ordered by level. Since each
	/// stable OrderBy becomes the new primary key, ties fall back to userInventoryId and then
	/// trn.id.
	/// </summary>
	public MonsterJoin[] GetAutoChoiceLimitBreakMaterial ()
	{
		List<CardObjBase> cardlist = new List<CardObjBase>();
		
		var cards = MonsterManager.JoinOfHaving ();
		cards = MonsterManager.JoinOfHaving ().Where (c => FilterLimitBreakMaterialJoin (c));
		cards = cards.OrderBy (c => c.trn.id);
		cards = cards.OrderBy (c => c.trn.userInventoryId);
		cards = cards.OrderBy (c => c.trn.level);
		
		return cards.ToArray ();
	}
	
	IEnumerable<MonsterJoin> FilterLimitBreakMaterialJoin (IEnumerable<MonsterJoin> mjs)
	{
		return mjs.Where (c => FilterLimitBreakMaterialJoin (c));
	}
	
	/// <summary>
	/// Accepts only joins that are unlocked, not the base, in no deck, not a cooperation unit, and
	/// of the same character id and rarity as the base. It stops at the first failed check. Every
	/// join and base_mj must have mst and trn.
	/// </summary>
	bool FilterLimitBreakMaterialJoin (MonsterJoin mj)
	{
		bool ret = !mj.trn.locked;
		
		if (ret)
			ret = mj.trn.userInventoryId != base_mj.trn.userInventoryId;
		
		if (ret)
			ret = !myDeckUseInventoryIds.Contains (mj.trn.userInventoryId);
		
		if (ret)
			ret = !LoadJsons_SetCooperation.IsCooperationInventory (mj.trn.userInventoryId);
		
		if (ret)
			ret = mj.mst.character_id.Equals (base_mj.mst.character_id);
		
		if (ret)
			ret = mj.mst.rare.Equals (base_mj.mst.rare);
		
		return ret;
	}
}
