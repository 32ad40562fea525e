/*
 * Sends a friend request to one user and reports the outcome through onFinish or onError.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends a friend request to gameuser_id.
/// </summary>
public class LoadJsons_RequestFriend : ILoadJsonUserNlib<JsonData_RequestFriend, JsonData>
{
	public Action onFinish;
	public Action onError;
	public string gameuser_id;
	public int data_status;

	public override string getMyApiName()
	{
		return ApiTarget.Name.RequestFriend.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"target_gameuser_id", gameuser_id} };
	}

	public override void OnDataStatus(int status)
	{
		data_status = status;
	}

	public override void OnLoad()
	{
		// Success needs both a successful call and a data_status of 0, so a refusal sent as a
		// status code also leads to onError.
		if (isSucceeded && data_status == 0) {
			if (onFinish != null) onFinish();
		} else if (onError != null) {
			onError();
		}
		base.OnLoad();
	}

	public override void OnError(object message)
	{
		base.OnError(message);
		// The base error handling runs first, then onError.
		if (onError != null) onError();
	}
}

public class JsonData_RequestFriend : JsonData { }
