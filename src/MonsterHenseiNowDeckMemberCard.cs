using UnityEngine;

/// <summary>
/// Mark laid over a monster card that is in the current team, showing its slot.
/// </summary>
public class MonsterHenseiNowDeckMemberCard : SelectCardBase
{
	private UISprite team;

	public void SetValue(int no)
	{
		if (team != null)
		{
			team.spriteName = ((Team)no).ToString();
		}
	}

	protected override void awakeControll()
	{
		team = getWidget<UISprite>("team");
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

	/// <summary>
	/// Sprite names by slot, from index 0 for the leader.
	/// </summary>
	private enum Team
	{
		card_team_leader,
		card_team_2nd,
		card_team_sub1,
		card_team_sub2,
		card_team_sub3,
	}
}
