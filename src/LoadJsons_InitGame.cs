using System.Collections.Generic;
using LitJson;

/// <summary>
/// Tells the server that the tutorial is over, so the user's game begins.
/// </summary>
public class LoadJsons_InitGame : ILoadJsonUserNlib<JsonData_InitGame, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.InitGame.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
}

public class JsonData_InitGame : JsonData { }
