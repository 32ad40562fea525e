/*
 * Posts friend_status and update_flag to the GetFriendList API and, on success, passes the first
 * row to onFinish.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gets the friends of one friend_status (friends, requests sent, requests got).
/// </summary>
public class LoadJsons_GetFriendList : ILoadJsonUserNlib<JsonData_GetFriendList, GetFriendList>
{
	public Action<GetFriendList> onFinish;
	public int friend_status;
	public int update_flag;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetFriendList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"friend_status", friend_status},
			{"update_flag", update_flag},
		};
	}

	public override void OnLoad()
	{
		// When the answer has no first row, a new empty GetFriendList is passed instead, so
		// onFinish never receives null.
		if (onFinish != null && isSucceeded) onFinish(Get("0") ?? new GetFriendList());
		base.OnLoad();
	}
}

public class JsonData_GetFriendList : JsonData { }
