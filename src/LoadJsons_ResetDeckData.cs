using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Empties one deck.
/// </summary>
public class LoadJsons_ResetDeckData : ILoadJsonUserNlib<JsonData_ResetDeckData, JsonData>
{
	public Action onFinish;
	public int deck_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.ResetDeckData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"deck_id", deck_id} };
	}

	public override void OnLoad()
	{
		if (onFinish != null) onFinish();
		base.OnLoad();
	}
}

public class JsonData_ResetDeckData : JsonData { }
