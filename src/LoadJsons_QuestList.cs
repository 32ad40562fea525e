/// <summary>
/// Master of the quest parts; target_quest_data is the quest that the lists open at.
/// </summary>
public class LoadJsons_QuestList : ILoadJsonUserDefault<QuestList>
{
	public ISetting target_quest_data;

	public LoadJsons_QuestList setCategory(QuestDataCombine combine)
	{
		if (combine != null && combine.quest != null) {
			combine.quest.categ = combine.categ;
		}
		target_quest_data = combine == null ? null : combine.quest;
		return this;
	}
}
