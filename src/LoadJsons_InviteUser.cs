/*
 * Posts user_uid to the InviteUser API. A data status is forwarded to onFailure, and when no error
 * is set the rows are passed to onFinish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Enters the uid of the user who invited this one.
/// </summary>
public class LoadJsons_InviteUser : ILoadJsonUserNlib<JsonData_InviteUser, InviteUserData>
{
	/// <summary>
	/// Status codes this call may return; nothing here compares them, and OnDataStatus only
	/// forwards the int.
	/// </summary>
	public enum DataStatus
	{
		invalid_invite = 152001,
		invalid_uid = 159989,
		already_invite = 152002,
	}
	public Action<List<InviteUserData>> onFinish;
	public Action<int> onFailure;
	public long user_uid;

	public override string getMyApiName()
	{
		return ApiTarget.Name.InviteUser.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"user_uid", user_uid} };
	}

	public override void OnDataStatus(int status)
	{
		if (onFailure != null) onFailure(status);
	}

	public override void OnLoad()
	{
		// Success here is tested as error == null rather than isSucceeded.
		if (onFinish != null && error == null) onFinish(GetAll(true).Values.ToList());
		base.OnLoad();
	}
}

public class JsonData_InviteUser : JsonData { }
