using UnityEngine;

/// <summary>
/// Mark laid over the monster card picked in the team list; no behaviour of its own.
/// </summary>
public class MonsterHenseiSelectCard : SelectCardBase
{
	protected override void awakeControll()
	{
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
}
