using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: gives the user num of the evolution material material_id.
/// </summary>
public class LoadJsons_SetEvoMaterialUserData : ILoadJsonUserNlib<JsonData_SetEvoMaterialUserData, JsonData>
{
	public int material_id = 1;
	public int num = 1;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetEvoMaterialUserData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"material_id", material_id}, {"num", num} };
	}
}

public class JsonData_SetEvoMaterialUserData : JsonData { }
