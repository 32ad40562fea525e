using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: fills the user's money, points and stamina to their maximum.
/// </summary>
public class LoadJsons_DebugUserDataMax : ILoadJsonUserNlib<JsonData_DebugUserDataMax, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.DebugUserDataMax.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
}

public class JsonData_DebugUserDataMax : JsonData { }
