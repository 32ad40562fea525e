using System.Collections.Generic;
using LitJson;

/// <summary>
/// Issues the id and code with which this account can be taken over on another device.
/// </summary>
public class LoadJsons_TakeoverStart : ILoadJsonUserNlib<JsonData_TakeoverStart, TakeOverStart>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.TakeoverStart.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
}

public class JsonData_TakeoverStart : JsonData { }
