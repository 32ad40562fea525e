using System.Collections.Generic;
using LitJson;

/// <summary>
/// Refills the user's stamina for its price in points.
/// </summary>
public class LoadJsons_RecoveryEnergy : ILoadJsonUserNlib<JsonData_RecoveryEnergy, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.RecoveryEnergy.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){};
	}
}
