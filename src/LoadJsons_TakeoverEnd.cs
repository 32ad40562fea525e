/*
 * Sends a takeover uid and code to take the account over, then calls OnSucceedDelegete or
 * OnErrorDelegete with the outcome.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Takes over the account of a takeover id and code; the answer names it.
/// </summary>
public class LoadJsons_TakeoverEnd : ILoadJsonUserNlib<JsonData_TakeoverEnd, TakeOverEnd>
{
	/// <summary>
	/// Static, so the last status can be read without the instance; Awake sets it back to 0 each
	/// time a loader wakes.
	/// </summary>
	public static int data_status;
	public string uid;
	public string code;
	public Action OnErrorDelegete;
	public Action OnSucceedDelegete;

	public override string getMyApiName()
	{
		return ApiTarget.Name.TakeoverEnd.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"uid", uid}, {"code", code} };
	}

	protected override void Awake()
	{
		data_status = 0;
		base.Awake();
	}

	public override void OnDataStatus(int status)
	{
		data_status = status;
	}

	public override void OnLoad()
	{
		base.OnLoad();
		// The base OnLoad runs first; a status code from the server counts as failure even when
		// the call itself succeeded.
		if (isSucceeded && data_status == 0) {
			if (OnSucceedDelegete != null) OnSucceedDelegete();
		} else if (OnErrorDelegete != null) {
			OnErrorDelegete();
		}
	}

	public override void OnError(object message)
	{
		base.OnError(message);
		// The base error handling runs before OnErrorDelegete.
		if (OnErrorDelegete != null) OnErrorDelegete();
	}
}

public class JsonData_TakeoverEnd : JsonData { }
