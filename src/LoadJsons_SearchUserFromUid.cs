using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Finds a user by the uid shown in the game; a status tells why one may not be asked.
/// </summary>
public class LoadJsons_SearchUserFromUid : ILoadJsonUserNlib<JsonData_SearchUserFromUid, FindFriendData>
{
	public enum DataStatus
	{
		not_found = 159989,
		friend_already = 150003,
		friend_request_already = 150004,
	}
	public Action<int> onNotFound;
	public Action<FindFriendData> onFinish;
	public long user_uid;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SearchUserFromUid.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"user_uid", user_uid} };
	}

	public override void OnDataStatus(int status)
	{
		if (onNotFound != null) onNotFound(status);
	}

	public override void OnLoad()
	{
		var found = data.Values.FirstOrDefault();
		if (onFinish != null && found != null) onFinish(found);
		base.OnLoad();
	}
}

public class JsonData_SearchUserFromUid : JsonData { }
