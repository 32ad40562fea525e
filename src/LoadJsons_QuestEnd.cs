/*
 * Collects a finished battle's figures in public fields, turns them into the QuestEnd request's
 * form fields, and gives back the server's answer through getResultData. Lists are sent as
 * comma-joined strings, CryptInt values as their Param, is_skill_finish as 1 or 0, and null
 * strings as empty strings. The answer is stored under key "0", which getResultData reads.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Ends the started quest send_instanceId with the battle's figures; the answer lists the challenge
/// rewards.
/// </summary>
public class LoadJsons_QuestEnd : ILoadJsonUserNlib<JsonData_QuestEnd, QuestEndResult>
{
	public string send_instanceId;
	public QuestCheckTelegram telegram;
	public int max_storm;
	public int max_damage;
	public int gimmick_broken;
	public int gimmick_max;
	public int use_stormgauge;
	public int use_stormgauge_count;
	public int enemy_death;
	public int player_death;
	/// <summary>
	/// Joined with commas and sent as unit_list.
	/// </summary>
	public List<float> send_unit_list = new List<float>();
	public List<Utility.CryptInt> send_drop_list = new List<Utility.CryptInt>();
	public Utility.CryptInt coin_count = new Utility.CryptInt(0);
	public int turn_count;
	public int send_clear_time;
	public bool is_skill_finish;
	public List<int> attributes = new List<int>();
	public List<int> rares = new List<int>();
	public string unique_id;
	public string battle_id;
	public Utility.CryptInt boss_damage = new Utility.CryptInt(0);

	/// <summary>
	/// The answer of the last QuestEnd, empty when there is none.
	/// </summary>
	public static QuestEndResult getResultData()
	{
		// When there is no loader instance or no stored answer yet, a fresh QuestEndResult is
		// returned, so callers get an empty result instead of null.
		return (instance != null ? instance.Get("0") : null) ?? new QuestEndResult();
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.QuestEnd.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		// Example: send_drop_list holding CryptInt values whose Param are 2, 0 and 5 goes out as
		// drop_list "2,0,5", keeping list order; an empty list goes out as an empty string.
		return new Dictionary<string, object>(){
			{"instance_id", send_instanceId ?? string.Empty},
			{"max_storm", max_storm},
			{"max_damage", max_damage},
			{"gimmick_broken", gimmick_broken},
			{"gimmick_max", gimmick_max},
			{"use_stormgauge", use_stormgauge},
			{"use_stormgauge_count", use_stormgauge_count},
			{"enemy_death", enemy_death},
			{"player_death", player_death},
			{"unit_list", string.Join(",", send_unit_list)},
			{"drop_list", string.Join(",", send_drop_list.Select(c => c.Param))},
			{"coin_count", coin_count.Param},
			{"turn_count", turn_count},
			{"clear_time", send_clear_time},
			{"is_skill_finish", is_skill_finish ? 1 : 0},
			{"attributes", string.Join(",", attributes)},
			{"rares", string.Join(",", rares)},
			{"unique_id", unique_id ?? string.Empty},
			{"battle_id", battle_id ?? string.Empty},
			{"boss_damage", boss_damage.Param},
		};
	}
}
