using System;

/// <summary>
/// Master row of one quest's challenges: the text of each and of its reward.
/// </summary>
[Serializable]
public class QuestRemuneAchivement : ISetting
{
	public int mapId;
	public int partId;
	public int questId;
	public string label_gold;
	public string label_silver;
	public string label_bronze;
	public string label_gold_reward;
	public string label_silver_reward;
	public string label_bronze_reward;

	public QuestchallengeStatus ToChallengeStatus()
	{
		return new QuestchallengeStatus() {
			label_gold = label_gold, label_silver = label_silver, label_bronze = label_bronze,
			label_gold_reward = label_gold_reward, label_silver_reward = label_silver_reward, label_bronze_reward = label_bronze_reward,
		};
	}
}
