/*
 * Fetches the user's quest state for one map: setCategory keeps the chosen combination and returns
 * this for chaining, and getNlibPostParameter then reads its categ for map_id.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The user's state of the quests of one map (opened, cleared, challenges got).
/// </summary>
public class LoadJsons_QuestListSubTrn : ILoadJsonUserNlib<JsonData_QuestListSubTrn, QuestListSubTrn>
{
	public QuestDataCombine target_quest_data;

	public LoadJsons_QuestListSubTrn setCategory(QuestDataCombine combine)
	{
		target_quest_data = combine;
		return this;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetQuestList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var categ = target_quest_data == null ? null : target_quest_data.categ;
		// A null combination or a null categ sends an empty map_id instead of failing.
		return new Dictionary<string, object>(){ {"map_id", categ == null ? string.Empty : categ.mapId} };
	}
}

public class JsonData_QuestListSubTrn : JsonData { }
