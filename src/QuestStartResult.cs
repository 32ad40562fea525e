using System;

/// <summary>
/// The answer of QuestStart: the quest instance to end later, the deck as the server knows it, and
/// for a raid its boss and battle.
/// </summary>
[Serializable]
public class QuestStartResult : ISetting
{
	[Serializable]
	public class RaidStatus
	{
		public string raidBattleId;
		public int raidBossMaxHp;
		public int raidBossBattleHp;
		public int fullAttackRate = 1;
	}
	public string instanceId;
	public TrnMonster[] deckData;
	public RaidStatus raidStatus = new RaidStatus();
}
