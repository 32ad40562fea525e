using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Sets the follower (cooperation_id, 0 for none) in slot order of the monster org_inventory_id;
/// what the server took is kept here until the next start.
/// </summary>
public class LoadJsons_SetCooperation : ILoadJsonUserNlib<JsonData_SetCooperation, JsonData>
{
	public Action<int, int, int> onFinish;
	public Action onError;
	public int org_inventory_id;
	public int order;
	public int cooperation_id;

	static Dictionary<int, Dictionary<int, int>> cooperations = new Dictionary<int, Dictionary<int, int>>();

	/// <summary>
	/// True when the monster has a follower set.
	/// </summary>
	public static bool IsHaveCooperationInventoryData(int user_inventory_id)
	{
		Dictionary<int, int> slots;
		return cooperations.TryGetValue(user_inventory_id, out slots) && slots.Values.Any(c => c != 0);
	}

	/// <summary>
	/// True when the monster follows another one.
	/// </summary>
	public static bool IsCooperationInventory(int user_inventory_id)
	{
		return user_inventory_id != 0 && cooperations.Values.Any(c => c.ContainsValue(user_inventory_id));
	}

	/// <summary>
	/// The monster that user_inventory_id follows, and the slot; 0 when it follows none.
	/// </summary>
	public static int GetCooperationParent(int user_inventory_id, out int index)
	{
		foreach (var org in cooperations) {
			foreach (var slot in org.Value) {
				if (user_inventory_id != 0 && slot.Value == user_inventory_id) {
					index = slot.Key;
					return org.Key;
				}
			}
		}
		index = 0;
		return 0;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetCooperation.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"org_inventory_id", org_inventory_id},
			{"order", order},
			{"cooperation_id", cooperation_id},
		};
	}

	public override void OnLoad()
	{
		if (isSucceeded) {
			if (!cooperations.ContainsKey(org_inventory_id)) cooperations[org_inventory_id] = new Dictionary<int, int>();
			cooperations[org_inventory_id][order] = cooperation_id;
			if (onFinish != null) onFinish(org_inventory_id, order, cooperation_id);
		} else if (onError != null) {
			onError();
		}
		base.OnLoad();
	}
}

public class JsonData_SetCooperation : JsonData { }
