/*
 * Asks the server for the user's state of the parts of one map, picked by the map id of the
 * category held in target_quest_data.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The user's state of the quest parts of one map (opened, cleared).
/// </summary>
public class LoadJsons_QuestListTrn : ILoadJsonUserNlib<JsonData_QuestListTrn, QuestListTrn>
{
	public QuestDataCombine target_quest_data;

	public LoadJsons_QuestListTrn setCategory(QuestDataCombine combine)
	{
		target_quest_data = combine;
		return this;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetPartList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var categ = target_quest_data == null ? null : target_quest_data.categ;
		// When no combine or no category is held, map_id is sent as an empty string instead of
		// throwing.
		return new Dictionary<string, object>(){ {"map_id", categ == null ? string.Empty : categ.mapId} };
	}
}

public class JsonData_QuestListTrn : JsonData { }
