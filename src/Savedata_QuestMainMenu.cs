using System;

/// <summary>
/// The saved state of a quest under way, to resume it: the quest and the wave.
/// </summary>
[Serializable]
public class Savedata_QuestMainMenu : ISavedata
{
	[Serializable]
	public class Wave
	{
		public int current = 1;
	}

	public QuestCheckTelegram quest;
	public Wave wave = new Wave();

	/// <summary>
	/// A save holds a quest to resume when it has its quest.
	/// </summary>
	public bool isActive()
	{
		return quest != null;
	}
}
