using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: forgets the quest challenges the user has cleared.
/// </summary>
public class LoadJsons_DebugClearChallengeInfoData : ILoadJsonUserNlib<JsonData_DebugClearChallengeInfoData, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.DebugClearChallengeInfoData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){};
	}
}

public class JsonData_DebugClearChallengeInfoData : JsonData { }
