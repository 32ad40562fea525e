using System;

/// <summary>
/// A challenge reward: its prize and its level (3 gold, 2 silver, 1 bronze).
/// </summary>
[Serializable]
public class QuestTresure : PrizeData
{
	public int level;

	public bool isGold { get { return level == 3; } }
	public bool isSilver { get { return level == 2; } }
	public bool isBronze { get { return level == 1; } }
}
