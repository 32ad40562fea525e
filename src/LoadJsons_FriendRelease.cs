/*
 * Posts gameuser_id as target_gameuser_id to the FriendRelease API and, on success, passes this
 * loader to onFinish.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Ends the friendship with gameuser_id.
/// </summary>
public class LoadJsons_FriendRelease : ILoadJsonUserNlib<JsonData_FriendRelease, JsonData>
{
	public Action<LoadJsons_FriendRelease> onFinish;
	public string gameuser_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.FriendRelease.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"target_gameuser_id", gameuser_id} };
	}

	public override void OnLoad()
	{
		// On failure onFinish is skipped, so the caller gets no callback, but base.OnLoad still
		// runs.
		if (onFinish != null && isSucceeded) onFinish(this);
		base.OnLoad();
	}
}

public class JsonData_FriendRelease : JsonData { }
