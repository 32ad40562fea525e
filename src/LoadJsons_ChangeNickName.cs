/*
 * Posts the nickname field to the ChangeNickName API and keeps the status the server sends back.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Changes the user's nickname; data_status is 0 when the server took it.
/// </summary>
public class LoadJsons_ChangeNickName : ILoadJsonUserNlib<JsonData_ChangeNickName, ChangeNickName>
{
	public string nickname;
	public int data_status;

	public static ChangeNickName getChangeNickNameResult()
	{
		// Gives null when there is no instance, otherwise its first row.
		return instance != null ? instance.Get("0") : null;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.ChangeNickName.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"nickname", nickname} };
	}

	public override void OnDataStatus(int status)
	{
		// The status is only stored for callers to read.
		data_status = status;
	}
}
