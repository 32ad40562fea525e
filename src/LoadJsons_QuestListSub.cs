/// <summary>
/// Master of the quests of each part; target_quest_data is the quest that the lists open at.
/// </summary>
public class LoadJsons_QuestListSub : ILoadJsonUserDefault<QuestListSub>
{
	public ISetting target_quest_data;

	public LoadJsons_QuestListSub setCategory(QuestDataCombine combine)
	{
		target_quest_data = combine == null ? null : combine.sub;
		return this;
	}
}
