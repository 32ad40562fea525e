using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Strengthens the base monster with the material monsters.
/// </summary>
public class LoadJsons_CombineInventory : ILoadJsonUserNlib<JsonData_CombineInventory, CombineInventoryResult>
{
	public Action<CombineInventoryResult> onFinish;
	public Action onError;
	public int base_id;
	public List<int> material_ids = new List<int>();

	public override string getMyApiName()
	{
		return ApiTarget.Name.CombineInventory.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"base_id", base_id},
			{"material_ids", string.Join(",", material_ids)},
		};
	}

	public override void OnLoad()
	{
		if (isSucceeded && Get("0") != null) {
			if (onFinish != null) onFinish(Get("0"));
		} else if (onError != null) {
			onError();
		}
		// The coins changed on the server: the profile (the header's coins) is read anew, as after a shop purchase.
		OwnerProfileManager.Reload(false);
		base.OnLoad();
	}
}

public class JsonData_CombineInventory : JsonData { }
