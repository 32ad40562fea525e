/*
 * Shows the owned-monster card list used while building a team, in one of two modes: picking a
 * deck member or picking a cooperation card. SetSelectMode clears the marks and stores the
 * selected monster and an id list in shared fields. CardBaseSetting then reads those fields for
 * each card the base list sets up and applies SetTeamMark or SetNotSelectMark. InitTeamMark must
 * run first, since the mark methods use nowSelectMark and teamMark without null checks. Clicks,
 * long presses and the remove button are passed back to the MonsterHensei given by SetReceiver,
 * according to the current mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterHenseiList : TrnMonsterListBase
{
	public enum SelectMode
	{
		MemberSelect,
		CooperationSelect,
	}

	/// <summary>
	/// Chooses which mark routine CardBaseSetting runs and which MonsterHensei call a click or the
	/// remove button makes.
	/// </summary>
	private SelectMode	listMode = SelectMode.MemberSelect;
	private MonsterHensei	henseiRoot = null;
	private MonsterHenseiListTopMenu	henseiListTopMenu = null;
	private MonsterHenseiSelectCard	nowSelectMark = null;
	private List<MonsterHenseiNowDeckMemberCard>	teamMark = null;
	/// <summary>
	/// Kept from SetSelectMode so cards set up later can still be marked against the current
	/// selection.
	/// </summary>
	private MonsterJoin	now_select_mj = null;
	/// <summary>
	/// In member mode these are trn ids in deck slot order; in cooperation mode they are
	/// userInventoryIds to exclude.
	/// </summary>
	private List<int>	nonselect_ids = null;

	public MonsterHenseiList() : base()
	{
	}

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	public void SetSelectMode(SelectMode mode, MonsterJoin select_mj, List<int> ids)
	{
		listMode = mode;

		switch (listMode) {
		case SelectMode.MemberSelect:
			ResTeamMark(select_mj, ids);
			break;
		case SelectMode.CooperationSelect:
			ResNotSelectMark(select_mj, ids);
			break;
		}
	}

	public void SetReceiver(MonsterHensei root, MonsterHenseiListTopMenu topmenu)
	{
		henseiRoot = root;
		henseiListTopMenu = topmenu;
	}

	public void InitTeamMark()
	{
		// If either prefab is missing, that mark is simply not created.
		UnityEngine.Object	option_selected = SystemBase<IconResManager>.Instance.GetCardOption(IconResManager.OptionPrefab.Selected);
		UnityEngine.Object	option_team = SystemBase<IconResManager>.Instance.GetCardOption(IconResManager.OptionPrefab.Team);

		if (option_selected) {
			GameObject go = Instantiate(option_selected) as GameObject;

			UIControllBase.SetParent(go, uiGrid.transform);
			nowSelectMark = go.AddComponent<MonsterHenseiSelectCard>();

			nowSelectMark.SetView(false);
		}

		if (option_team) {
			teamMark = new List<MonsterHenseiNowDeckMemberCard>();

			// One team mark is made per deck slot.
			for (int i = 0;i < Define._deck_unit_num;i++) {
				GameObject go = Instantiate(option_team) as GameObject;

				UIControllBase.SetParent(go, uiGrid.transform);
				MonsterHenseiNowDeckMemberCard	sc = go.AddComponent<MonsterHenseiNowDeckMemberCard>();
				teamMark.Add(sc);
			}

			for (int i = 0;i < teamMark.Count;i++) {
				// SetValue(i) numbers each mark by slot index, matching the position in ids that
				// SetTeamMark uses to pick a mark.
				teamMark[i].SetValue(i);
				teamMark[i].SetView(false);
			}
		}
	}

	public void ResetTeamMark()
	{
		if (nowSelectMark != null) {
			nowSelectMark.SetCardControll(null);
		}
		if (teamMark != null) {
			foreach (MonsterHenseiNowDeckMemberCard sc in teamMark) {
				sc.SetCardControll(null);
			}
		}
	}
	/// <summary>
	/// True only when ucc holds the selected mark, so clicking the monster that is already selected
	/// does nothing.
	/// </summary>
	bool IsCantSelectCard(UICardControll ucc)
	{
		if (nowSelectMark.uiCardControll == ucc) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Detaches every mark before the new state is stored; cards get their marks again as
	/// CardBaseSetting runs for each of them.
	/// </summary>
	private void ResTeamMark(MonsterJoin select_mj, List<int> ids)
	{
		nowSelectMark.SetCardControll(null);
		teamMark.ForEach(obj => {
			obj.SetCardControll(null);
		});

		now_select_mj = select_mj;
		nonselect_ids = ids;
	}

	private void SetTeamMark(CardObjBase cardbase, MonsterJoin select_mj, List<int> ids)
	{
		// Cards are reused, so the flags and any mark left from an earlier monster are cleared
		// before this one's state is applied.
		if (cardbase != null) {
			cardbase.uiCardControll.SetPossibleClick(true);
			cardbase.uiCardControll.CantSelect = false;
			cardbase.uiCardControll.Parent = false;
			cardbase.uiCardControll.Cooperated = false;
			if (nowSelectMark.uiCardControll == cardbase.uiCardControll) nowSelectMark.SetCardControll(null);
			teamMark.ForEach(obj => { if (obj.uiCardControll == cardbase.uiCardControll) obj.SetCardControll(null); });
		}

		if (cardbase != null && cardbase.monsterJoin != null) {
			if (select_mj != null && select_mj.trn != null && cardbase.monsterJoin != null && cardbase.monsterJoin.trn != null && select_mj.trn.id == cardbase.monsterJoin.trn.id) {
				nowSelectMark.SetCardControll(cardbase.uiCardControll);
			}
			if (ids != null) {
				// The position of this monster's trn id in ids picks the slot mark: an id at index
				// 2 attaches teamMark[2], which InitTeamMark numbered 2.
				int	idx = ids.FindIndex(obj => cardbase.monsterJoin != null && cardbase.monsterJoin.trn != null && obj == cardbase.monsterJoin.trn.id);
				if (0 <= idx) {
					teamMark[idx].SetCardControll(cardbase.uiCardControll);
				}
			}
			// A card already in cooperation inventory stays visible but cannot be clicked.
			if (LoadJsons_SetCooperation.IsCooperationInventory(cardbase.monsterJoin.trn.userInventoryId)) {
				cardbase.uiCardControll.Cooperated = true;
				cardbase.uiCardControll.SetPossibleClick(false);
			}
		}
	}

	private void ResNotSelectMark(MonsterJoin select_mj, List<int> ids)
	{
		nowSelectMark.SetCardControll(null);
		teamMark.ForEach(obj => {
			obj.SetCardControll(null);
		});

		now_select_mj = select_mj;
		nonselect_ids = ids;
	}

	private void SetNotSelectMark(CardObjBase cardbase, MonsterJoin select_mj, List<int> ids)
	{
		if (cardbase != null) {
			cardbase.uiCardControll.SetPossibleClick(true);
			cardbase.uiCardControll.CantSelect = false;
			cardbase.uiCardControll.Parent = false;
			cardbase.uiCardControll.Cooperated = false;
		}

		if (cardbase != null && cardbase.monsterJoin != null) {
			// Checks run in order and only the first match applies: excluded ids become
			// CantSelect, then cards with cooperation data become Parent, then cards in
			// cooperation inventory become Cooperated, and each of these disables clicking.
			if (ids != null && ids.Contains(cardbase.monsterJoin.trn.userInventoryId)) {
			    cardbase.uiCardControll.CantSelect = true;
				cardbase.uiCardControll.SetPossibleClick(false);
			}
			else if (LoadJsons_SetCooperation.IsHaveCooperationInventoryData(cardbase.monsterJoin.trn.userInventoryId)) {
				cardbase.uiCardControll.Parent = true;
				cardbase.uiCardControll.SetPossibleClick(false);
			}
			else if (LoadJsons_SetCooperation.IsCooperationInventory(cardbase.monsterJoin.trn.userInventoryId)) {
				cardbase.uiCardControll.Cooperated = true;
				cardbase.uiCardControll.SetPossibleClick(false);
			}
		}
	}


	//. base
	protected override void awakeControll()
	{
		base.awakeControll();
		// The remove button is shown so the current selection can be cleared.
		if (remove_btn != null) {
			NGUITools.SetActive(remove_btn.gameObject, true);
		}
	}

	protected override void startControll()
	{
		base.startControll();
	}

	protected override void updateControll()
	{
		base.updateControll();
	}
	protected override void destroyControll()
	{
		base.destroyControll();
	}

	/// <summary>
	/// Passing null to the root clears the member or cooperation selection, depending on the mode.
	/// </summary>
	protected override void OnRemoveClick()
	{
		switch (listMode) {
		case SelectMode.MemberSelect:
			if (henseiRoot != null) {
				henseiRoot.SetSelectUnit(null);
			}
			break;
		case SelectMode.CooperationSelect:
			if (henseiRoot != null) {
				henseiRoot.SetSelectCooperation(null);
			}
			break;
		}
	}

	protected override void OnCardClick(UICardControll ucc)
	{
		switch (listMode) {
		case SelectMode.MemberSelect:
			if (!IsCantSelectCard(ucc)) {
				ucc.UpdateNewMark();
				// Opening a member clears its new mark and the stored new flag for that inventory
				// id.
				UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
				if (henseiRoot != null) {
					henseiRoot.SetSelectUnit(ucc.monsterJoin);
				}
			}
			break;
		case SelectMode.CooperationSelect:
			if (!IsCantSelectCard(ucc)) {
				if (henseiRoot != null) {
					henseiRoot.SetSelectCooperation(ucc.monsterJoin);
				}
			}
			break;
		}
	}

	protected override void OnCardLongPress(UICardControll ucc)
	{
		// A long press is ignored when there is no root or no monster data on the card.
		if (henseiRoot != null && ucc.monsterJoin != null && ucc.monsterJoin.trn != null) {
			switch (listMode) {
			case SelectMode.MemberSelect:
				ucc.UpdateNewMark();
				UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
				henseiRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.HenseiList);
				break;
			case SelectMode.CooperationSelect:
				henseiRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.CooperationList);
				break;
			}
		}
	}

	protected override	bool	CheckFilter(MonsterJoin mj)
	{
		bool	flag = base.CheckFilter(mj);

		// Adds a rule after the base filter: a monster with master data passes only if its type is
		// 0; with null mst the base result stands.
		if (flag && mj.mst != null) {
			flag = (mj.mst.type == 0);
		}

		return	flag;
	}

	protected override void CardBaseSetting(ref CardObjBase cardBase)
	{
		// Base setup runs first, then the marks for the current mode are applied on top.
		base.CardBaseSetting(ref cardBase);
		switch (listMode) {
		case SelectMode.MemberSelect:
			SetTeamMark(cardBase, now_select_mj, nonselect_ids);
			break;
		case SelectMode.CooperationSelect:
			SetNotSelectMark(cardBase, now_select_mj, nonselect_ids);
			break;
		}
	}
}
