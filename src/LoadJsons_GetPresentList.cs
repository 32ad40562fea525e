/*
 * Fetches the present box with no fields of its own and, on success, gives onFinish the rows as a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Gets the presents in the user's present box.
/// </summary>
public class LoadJsons_GetPresentList : ILoadJsonUserNlib<JsonData_GetPresentList, PresentBoxData>
{
	public Action<List<PresentBoxData>> onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetPresentList.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		// The list is built from data's values; on failure onFinish is not called, but base.OnLoad
		// still runs.
		if (onFinish != null && isSucceeded) onFinish(data.Values.ToList());
		base.OnLoad();
	}
}

public class JsonData_GetPresentList : JsonData { }
