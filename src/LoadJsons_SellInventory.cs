using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sells the monsters of inventory_ids.
/// </summary>
public class LoadJsons_SellInventory : ILoadJsonUserNlib<JsonData_SellInventoryResult, SellInventoryResult>
{
	public Action<SellInventoryResult> onFinish;
	public Action onError;
	public List<int> inventory_ids = new List<int>();

	public override string getMyApiName()
	{
		return ApiTarget.Name.SellInventory.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"inventory_ids", string.Join(",", inventory_ids)} };
	}

	public override void OnLoad()
	{
		if (isSucceeded) {
			if (onFinish != null) onFinish(Get("0"));
		} else if (onError != null) {
			onError();
		}
		// The coins changed on the server: the profile (the header's coins) is read anew, as after a shop purchase.
		OwnerProfileManager.Reload(false);
		base.OnLoad();
	}
}
