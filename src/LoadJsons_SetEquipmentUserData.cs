using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: gives the user one equipment of equipment_id at level.
/// </summary>
public class LoadJsons_SetEquipmentUserData : ILoadJsonUserNlib<JsonData_SetEquipmentUserData, JsonData>
{
	public int equipment_id = 1;
	public int level = 1;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetEquipmentUserData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"equipment_id", equipment_id}, {"level", level} };
	}
}

public class JsonData_SetEquipmentUserData : JsonData { }
