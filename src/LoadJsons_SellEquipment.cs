using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sells the equipment of equip_ids.
/// </summary>
public class LoadJsons_SellEquipment : ILoadJsonUserNlib<JsonData_SellEquipment, SellEquipmentResult>
{
	public Action<SellEquipmentResult> onFinish;
	public Action onError;
	public List<int> equip_ids = new List<int>();

	public override string getMyApiName()
	{
		return ApiTarget.Name.SellEquipment.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"equip_ids", string.Join(",", equip_ids)} };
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

public class JsonData_SellEquipment : JsonData { }
