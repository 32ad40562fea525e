using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: gives the user num of the item item_id.
/// </summary>
public class LoadJsons_SetItemUserData : ILoadJsonUserNlib<JsonData_SetItemUserData, JsonData>
{
	public int item_id = 1;
	public int num = 1;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetItemUserData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"item_id", item_id}, {"num", num} };
	}
}

public class JsonData_SetItemUserData : JsonData { }
