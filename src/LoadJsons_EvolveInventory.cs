using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Evolves the base monster; onFinish gets null when the server did not evolve it.
/// </summary>
public class LoadJsons_EvolveInventory : ILoadJsonUserNlib<JsonData_EvolveInventory, EvolveInventoryResult>
{
	public Action<EvolveInventoryResult> onFinish;
	public Action onError;
	public int base_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.EvolveInventory.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"base_id", base_id} };
	}

	public override void OnLoad()
	{
		if (!isSucceeded && onError != null) onError();
		if (onFinish != null) onFinish(isSucceeded ? Get("0") : null);
		base.OnLoad();
	}
}

public class JsonData_EvolveInventory : JsonData { }
