using System.Collections.Generic;
using LitJson;

/// <summary>
/// Records on the server a tutorial step the user has passed.
/// </summary>
public class LoadJsons_SetUserAcieveState : ILoadJsonUserNlib<JsonData_SetUserAcieveState, JsonData>
{
	public string achieve_state;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetUserAcieveState.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"achieve_state", achieve_state} };
	}
}

public class JsonData_SetUserAcieveState : JsonData { }
