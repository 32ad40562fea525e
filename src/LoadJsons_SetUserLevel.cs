/*
 * Debug call that sends level as the user's new level; the field starts at 1, so an unset field
 * asks for level 1.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: sets the user's level.
/// </summary>
public class LoadJsons_SetUserLevel : ILoadJsonUserNlib<JsonData_SetUserLevel, JsonData>
{
	public int level = 1;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetUserLevel.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"level", level} };
	}
}

public class JsonData_SetUserLevel : JsonData { }
