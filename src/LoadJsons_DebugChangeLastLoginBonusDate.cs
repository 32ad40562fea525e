using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: moves the last login bonus date back a day, so the bonus can be got again.
/// </summary>
public class LoadJsons_DebugChangeLastLoginBonusDate : ILoadJsonUserNlib<JsonData_DebugChangeLastLoginBonusDate, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.DebugChangeLastLoginBonusDate.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){};
	}
}

public class JsonData_DebugChangeLastLoginBonusDate : JsonData { }
