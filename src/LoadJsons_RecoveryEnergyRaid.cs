using System.Collections.Generic;
using LitJson;

/// <summary>
/// Refills the user's raid stamina for its price in points.
/// </summary>
public class LoadJsons_RecoveryEnergyRaid : ILoadJsonUserNlib<JsonData_RecoveryEnergyRaid, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.RecoveryEnergyRaid.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){};
	}
}

public class JsonData_RecoveryEnergyRaid : JsonData { }
