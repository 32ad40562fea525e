using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: gives the user one monster of inventory_id at level.
/// </summary>
public class LoadJsons_SetInventoryUserData : ILoadJsonUserNlib<JsonData_SetInventoryUserData, JsonData>
{
	public string inventory_id;
	public int level = 1;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetInventoryUserData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"inventory_id", inventory_id}, {"level", level} };
	}
}

public class JsonData_SetInventoryUserData : JsonData { }
