using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gets the user's own uid and how many users it has invited.
/// </summary>
public class LoadJsons_GetInviteTopData : ILoadJsonUserNlib<JsonData_GetInviteTopData, InviteTopData>
{
	public Action onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetInviteTopData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		if (onFinish != null && isSucceeded) onFinish();
		base.OnLoad();
	}
}

public class JsonData_GetInviteTopData : JsonData { }
