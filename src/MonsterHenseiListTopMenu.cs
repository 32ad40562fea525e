/*
 * Top bar of the team-building list that shows the list title and the current deck cost, reading
 * the cost from the MonsterHensei given by SetReceiver.
 */
using UnityEngine;

public class MonsterHenseiListTopMenu : TrnMonsterListTopMenuBase
{
	MonsterHensei	henseiRoot;
	UILabel	Label_cost;

	public MonsterHenseiListTopMenu() : base()
	{
	}

	public void SetReceiver(MonsterHensei root)
	{
		henseiRoot = root;
	}

	public void UpdateCostNum()
	{
		UserProfile	prof = ParameterUserProfile.OwnerProfile;

		if (Label_cost != null && henseiRoot != null && prof != null) {
			int	nowcost = henseiRoot.GetNowDeckCost();
			int	maxcost = prof.maxDeckCost;

			// Over the limit the current cost is wrapped in an NGUI color tag to show red, e.g.
			// cost 35 with max 30 gives [ff0000]35[-]/30.
			if (nowcost > maxcost) {
				Label_cost.text = string.Format("[ff0000]{0}[-]/{1}", nowcost, maxcost);
			}
			else {
				Label_cost.text = string.Format("{0}/{1}", nowcost, maxcost);
			}
		}
	}

	public void SetLisTitle(MonsterHensei.ViewMode mode)
	{
		string	str = string.Empty;

		switch (mode) {
		case MonsterHensei.ViewMode.CardList:
		default:
			str = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.HenseiListTitle");
			break;
		case MonsterHensei.ViewMode.CooperationList:
			str = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.CooperationListTitle");
			break;
		case MonsterHensei.ViewMode.EquipList:
			str = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.EquipListTitle");
			break;
		}

		// An empty lookup leaves the current title in place; modes not listed fall back to the
		// card list title.
		if (!string.IsNullOrEmpty(str)) {
			SetTitle(str);
		}
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		// UpdateCostNum does nothing until this label is found.
		Label_cost = getWidget<UILabel>("Label_cost");
		SetLisTitle(MonsterHensei.ViewMode.CardList);
	}
}
