/*
 * Sends the reply to one friend request as target_gameuser_id and consent, and reports the outcome
 * through onFinish and onRegistFailure.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Answers the friend request of gameuser_id: consent 1 accepts, 0 refuses.
/// </summary>
public class LoadJsons_ReplyRequestFriend : ILoadJsonUserNlib<JsonData_ReplyRequestFriend, JsonData>
{
	public enum DataStatus
	{
		max_value = 150001,
		max_value_target = 150002,
	}
	public Action<LoadJsons_ReplyRequestFriend> onFinish;
	public Action<int> onRegistFailure;
	public string gameuser_id;
	public int consent;
	public int data_status;

	public override string getMyApiName()
	{
		return ApiTarget.Name.ReplyRequestFriend.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"target_gameuser_id", gameuser_id},
			{"consent", consent},
		};
	}

	/// <summary>
	/// The server's status code is kept in data_status and handed to onRegistFailure when one is
	/// set.
	/// </summary>
	public override void OnDataStatus(int status)
	{
		data_status = status;
		if (onRegistFailure != null) onRegistFailure(status);
	}

	public override void OnLoad()
	{
		// onFinish runs only when error is null, and always before the base OnLoad.
		if (onFinish != null && error == null) onFinish(this);
		base.OnLoad();
	}
}

public class JsonData_ReplyRequestFriend : JsonData { }
