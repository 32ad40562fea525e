/*
 * Shows a team-slot badge whose sprite name comes from a slot index.
 */
using UnityEngine;

public class EquipHenseiNowDeckMemberCard : SelectEquipBase
{
	private UISprite team;


	public void SetValue(int no)
	{
		if (team != null)
		{
			// Index 0 gives card_team_leader and 4 gives card_team_sub3; higher values give
			// numeric names.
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
	
	private enum Team
	{
		card_team_leader,
		card_team_2nd,
		card_team_sub1,
		card_team_sub2,
		card_team_sub3,
	}
}
