using System;

/// <summary>
/// The three challenges of a quest: their texts, and per level 0 not cleared, 1 cleared before, 2 cleared now.
/// </summary>
[Serializable]
public class QuestchallengeStatus
{
	public const int Already = 1;
	public const int New = 2;

	public int gold;
	public int silver;
	public int bronze;
	public string label_gold;
	public string label_silver;
	public string label_bronze;
	public string label_gold_reward;
	public string label_silver_reward;
	public string label_bronze_reward;

	public void setAlreadyClearValue(QuestTresure t)
	{
		set(t, Already);
	}

	public void setNewClearValue(QuestTresure t)
	{
		set(t, New);
	}

	void set(QuestTresure t, int value)
	{
		if (t == null) return;
		if (t.isGold) gold = value;
		else if (t.isSilver) silver = value;
		else if (t.isBronze) bronze = value;
	}
}
