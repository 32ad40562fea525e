using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Receives the presents of present_ids (the box's indexes, comma separated) into the user's data;
/// a refusal comes as its PRESENT_ error code.
/// </summary>
public class LoadJsons_ReceivePresent : ILoadJsonUserNlib<JsonData_ReceivePresent, PresentBoxData>
{
	public enum DataStatus
	{
		present_empty = 140001,
		present_received = 140002,
		no_present = 140003,
	}
	public Action<LoadJsons_ReceivePresent> onFinish;
	public string present_ids;
	public int data_status;

	public override string getMyApiName()
	{
		return ApiTarget.Name.ReceivePresent.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"present_ids", present_ids} };
	}

	public override void OnDataStatus(int status)
	{
		data_status = status;
		Debug.Log("LoadJsons_ReceivePresent refused {0}: {1}", present_ids, (DataStatus)status);
	}

	public override void OnLoad()
	{
		// The present is in the user's data now: the profile (the home's count) and the user's data are read again.
		OwnerProfileManager.Reload(false);
		MonsterManager.Reload(false);
		if (onFinish != null && error == null) onFinish(this);
		base.OnLoad();
	}
}

public class JsonData_ReceivePresent : JsonData { }
