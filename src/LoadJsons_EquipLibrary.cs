using System.Collections.Generic;
using LitJson;

/// <summary>
/// The equipment that the user has ever owned, for the library.
/// </summary>
public class LoadJsons_EquipLibrary : ILoadJsonUserNlib<JsonData_EquipLibrary, EquipLibrary>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetEquipLibrary.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
}

public class JsonData_EquipLibrary : JsonData { }
