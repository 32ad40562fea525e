/*
 * Sets up a QuestCooper loader that names the helper-list API, posts an empty parameter dictionary
 * and ignores the returned data status.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンド情報取得用
/// </summary>
public class LoadJsons_QuestCooper : ILoadJsonUserNlib<JsonData_QuestCooper, QuestCooper>
{
	public readonly string REMOVE_JSON_PARAMS = " gone ";
	
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetHelperList.ToString();
	}

	
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var dict = new Dictionary<string, object>();
		return dict;
	}



	public override void OnDataStatus (int status)
	{
	}

}
