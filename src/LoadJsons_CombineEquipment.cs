using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Strengthens the base equipment with the material equipment.
/// </summary>
public class LoadJsons_CombineEquipment : ILoadJsonUserNlib<JsonData_CombineEquipment, CombineEquipmentResult>
{
	public Action<CombineEquipmentResult> onFinish;
	public Action onError;
	public int base_id;
	public List<int> material_ids = new List<int>();

	public override string getMyApiName()
	{
		return ApiTarget.Name.CombineEquipment.ToString();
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

public class JsonData_CombineEquipment : JsonData { }
