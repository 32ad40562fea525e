/*
 * Lists equipment for the Hensei screen and marks cards that are the current selection or
 * unselectable. InitTeamMark creates the mark objects once inside the grid. ResSelectMark detaches
 * them and stores the selected entry and blocked ids, and each card set up later through
 * CardBaseSetting gets its marks and clickability from that stored data. Clicks on unmarked cards
 * pass the entry to MonsterHensei, long presses open its detail view, and the remove button
 * selects nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class EquipHenseiList : EquipListBase
{
	private MonsterHensei henseiRoot;
	private MonsterHenseiListTopMenu henseiListTopMenu;

	private EquipHenseiSelectCard nowSelectMark;
	private List<EquipHenseiNowDeckMemberCard> teamMark;
	private List<EquipHenseiSelectCard> cantSelectMark;

	/// <summary>
	/// Stored by ResSelectMark and read by SetTeamMark for each card set up afterwards.
	/// </summary>
	private EquipJoin now_select_ej;
	private List<int> nonselect_ids;
		
	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}
	
	public void ResSelectMark(EquipJoin select_ej, List<int> ids)
	{
		ResTeamMark(select_ej, ids);
	}
	
	public void SetReceiver(MonsterHensei root, MonsterHenseiListTopMenu topmenu)
	{
		henseiRoot = root;
		henseiListTopMenu = topmenu;
	}
	
	/// <summary>
	/// Creates one selected mark plus Define._deck_unit_num each of blocked and team marks as grid
	/// children. A missing prefab skips its group and leaves that field null.
	/// </summary>
	public void InitTeamMark()
	{
		UnityEngine.Object prefab_now_select = SystemBase<IconResManager>.Instance.GetCardOption(IconResManager.OptionPrefab.Selected);
		UnityEngine.Object prefab_team = SystemBase<IconResManager>.Instance.GetCardOption(IconResManager.OptionPrefab.Team);
		UnityEngine.Object prefab_cant_select = SystemBase<IconResManager>.Instance.GetCardOption(IconResManager.OptionPrefab.CantSelect);

		if (prefab_now_select)
		{
			GameObject ins_now_select = UnityEngine.Object.Instantiate(prefab_now_select) as GameObject;
			SetParent(ins_now_select, uiGrid.transform);
			nowSelectMark = ins_now_select.AddComponent<EquipHenseiSelectCard>();
			nowSelectMark.SetView(false);
		}
		
		if (prefab_cant_select)
		{
			cantSelectMark = new List<EquipHenseiSelectCard>();
			for (int i = 0; i < Define._deck_unit_num; ++i)
			{
				GameObject ins_cant_select = UnityEngine.Object.Instantiate(prefab_cant_select) as GameObject;
				SetParent(ins_cant_select, uiGrid.transform);
				EquipHenseiSelectCard card = ins_cant_select.AddComponent<EquipHenseiSelectCard>();
				cantSelectMark.Add(card);
			}
		}
		
		if (prefab_team)
		{
			teamMark = new List<EquipHenseiNowDeckMemberCard>();
			for (int i = 0; i < Define._deck_unit_num; ++i)
			{
				GameObject ins_team = UnityEngine.Object.Instantiate(prefab_team) as GameObject;
				SetParent(ins_team, uiGrid.transform);
				EquipHenseiNowDeckMemberCard team = ins_team.AddComponent<EquipHenseiNowDeckMemberCard>();

				teamMark.Add(team);
			}
			for (int i = 0; i < teamMark.Count; ++i)
			{
				// Each team mark gets its slot index, starting at 0, which chooses its badge
				// sprite.
				teamMark[i].SetValue(i);
				teamMark[i].SetView(false);
			}
		}
	}
	
	public void ResetTeamMark()
	{
		if(nowSelectMark != null)
		{
			nowSelectMark.SetEquipFrame(null);
		}
		
		if(cantSelectMark != null)
		{
			foreach (var card in cantSelectMark)
			{
				card.SetEquipFrame(null);
			}
		}
			
		if(teamMark != null)
		{
			foreach (var team in teamMark)
			{
				team.SetEquipFrame(null);
			}	
		}
	}

	/// <summary>
	/// The frame holding the selected mark also counts as unselectable, so clicking the current
	/// choice does nothing.
	/// </summary>
	private bool IsCantSelectCard(UIEquipFrame uef)
	{
		if (nowSelectMark.uiEquipFrame == uef)
			return true;
		foreach (var card in cantSelectMark) {
			if (card.uiEquipFrame == uef)
				return true;
		}

		return false;
	}


	
	/// <summary>
	/// The marks are used here without null checks, so InitTeamMark must have created all of them
	/// first.
	/// </summary>
	private void ResTeamMark(EquipJoin select_ej, List<int> ids)
	{
		nowSelectMark.SetEquipFrame(null);
		cantSelectMark.ForEach(delegate(EquipHenseiSelectCard obj) { obj.SetEquipFrame(null); });
		teamMark.ForEach(delegate(EquipHenseiNowDeckMemberCard obj) { obj.SetEquipFrame(null); });

		now_select_ej = select_ej;
		nonselect_ids = ids;
	}
	private void SetTeamMark(EquipObjBase equipbase, EquipJoin select_ej, List<int> ids)
	{
		if(equipbase != null)
		{
			// Clears click state and any mark already on this frame, so an earlier assignment does
			// not carry over.
			equipbase.uiEquipFrame.SetPossibleClick(true); // 初期化
			equipbase.uiEquipFrame.CantSelect = false;
			if (nowSelectMark.uiEquipFrame == equipbase.uiEquipFrame) nowSelectMark.SetEquipFrame(null);
			cantSelectMark.ForEach(delegate(EquipHenseiSelectCard obj) { if (obj.uiEquipFrame == equipbase.uiEquipFrame) obj.SetEquipFrame(null); });
		}

		if(equipbase != null && equipbase.equipJoin != null)
		{
			// The selected entry is matched by userEquipmentId and takes priority over the blocked
			// list.
			if (select_ej != null && select_ej.trn != null && 
			    equipbase.equipJoin != null && equipbase.equipJoin.trn != null &&
			    select_ej.trn.userEquipmentId == equipbase.equipJoin.trn.userEquipmentId)
			{
				nowSelectMark.SetEquipFrame(equipbase.uiEquipFrame);
				equipbase.uiEquipFrame.SetPossibleClick(false);
			}
			else if (ids != null) 
			{
				// Blocked ids are matched against trn.id, and the match position picks the mark.
				// For example, an id at index 2 uses cantSelectMark[2], so ids may hold at most
				// Define._deck_unit_num entries.
				int idx = ids.FindIndex(delegate(int obj) { 
					return equipbase.equipJoin != null && equipbase.equipJoin.trn != null && obj == equipbase.equipJoin.trn.id;
				});
				
				if (0 <= idx)
				{
					cantSelectMark[idx].SetEquipFrame(equipbase.uiEquipFrame);
					equipbase.uiEquipFrame.SetPossibleClick(false);
				}
				
			}
		}
	}
	
	#region ライフサイクル
	protected override void awakeControll()
	{
		base.awakeControll();

		if (remove_btn != null)
		{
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
	#endregion

	protected override void OnRemoveClick()
	{
		if (henseiRoot != null)
		{
			henseiRoot.SetSelectEquip(null);
		}
	}

	/// <summary>
	/// A click clears the card's new marker before the selection goes to MonsterHensei.
	/// </summary>
	protected override void OnCardClick(UIEquipFrame uef)
	{
		if (! IsCantSelectCard (uef)) {
			uef.UpdateNewMark();
			UpdateCardNewFlag(uef.equipJoin.trn.equipId);

			if (henseiRoot != null )
			{
				henseiRoot.SetSelectEquip(uef.equipJoin);
			}
		}
	}
	
	/// <summary>
	/// Stores the frame in a shared static field, passes whether the card is unselectable, then
	/// opens the detail panel in HenseiList mode.
	/// </summary>
	protected override void OnCardLongPress(UIEquipFrame uef)
	{
		if (henseiRoot != null && uef.equipJoin != null && uef.equipJoin.trn != null)
		{
			APEvent_Lobby_MonsterKyouka.keepUef = uef;

			uef.UpdateNewMark();
			UpdateCardNewFlag(uef.equipJoin.trn.equipId);

			henseiRoot.SetNotSelectFlag(IsCantSelectCard(uef));
			henseiRoot.SelectEquipDetail(uef.equipJoin, EquipDetail.ViewMode.HenseiList);
		}
	}

	protected override bool CheckFilter(EquipJoin ej)
	{
		bool ret = base.CheckFilter(ej);
		return ret;
	}

	protected override void CardBaseSetting(ref EquipObjBase equipBase)
	{
		base.CardBaseSetting(ref equipBase);
		// Marks are applied after the base setup of every card.
		SetTeamMark(equipBase, now_select_ej, nonselect_ids);
	}
}
