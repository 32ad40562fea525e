/*
 * Fetches the mission states with no fields of its own and, on success, gives onFinish the whole
 * data dictionary.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gets the states of the user's missions.
/// </summary>
public class LoadJsons_GetMissionList : ILoadJsonUserNlib<JsonData_GetMissionList, MissionStatus>
{
	public Action<Dictionary<string, MissionStatus>> onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetMissionList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		// onFinish is skipped when the call failed; base.OnLoad runs either way.
		if (onFinish != null && isSucceeded) onFinish(data);
		base.OnLoad();
	}
}

public class JsonData_GetMissionList : JsonData { }
