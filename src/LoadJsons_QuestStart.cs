/*
 * Starts a quest: callers fill the map, part, quest, deck, point and helper fields, which
 * getNlibPostParameter sends; getQuestStartResult returns row "0" only when the shared instance is
 * this loader and succeeded, else null.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Starts a quest with a deck and helpers; the answer is the started quest, null when it failed.
/// </summary>
public class LoadJsons_QuestStart : ILoadJsonUserNlib<JsonData_QuestStart, QuestStartResult>
{
	public int map_id;
	public int part_id;
	public int quest_id;
	public int deck_id;
	public string unique_id;
	public int use_point;
	public List<string> helper_ids = new List<string>();

	public static QuestStartResult getQuestStartResult()
	{
		var loader = instance as LoadJsons_QuestStart;
		return (loader != null && loader.isSucceeded) ? loader.Get("0") : null;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.QuestStart.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		// Helpers go as one comma-joined string, e.g. ["12","34"] gives "12,34"; a null unique_id
		// sends an empty string.
		return new Dictionary<string, object>(){
			{"map_id", map_id},
			{"part_id", part_id},
			{"quest_id", quest_id},
			{"deck_id", deck_id},
			{"unique_id", unique_id ?? string.Empty},
			{"use_point", use_point},
			{"helper_ids", string.Join(",", helper_ids)},
		};
	}
}

public class JsonData_QuestStart : JsonData { }
