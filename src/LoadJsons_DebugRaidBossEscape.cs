/*
 * Posts a raid boss unique_id to the DebugRaidBossEscape API; the answer is kept as a bare
 * JsonData.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: lets the raid boss unique_id escape.
/// </summary>
public class LoadJsons_DebugRaidBossEscape : ILoadJsonUserNlib<JsonData_DebugRaidBossEscape, JsonData>
{
	public string unique_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.DebugRaidBossEscape.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		// unique_id is sent as given; null is not checked here.
		return new Dictionary<string, object>(){ {"unique_id", unique_id} };
	}
}

public class JsonData_DebugRaidBossEscape : JsonData { }
