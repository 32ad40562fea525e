using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Locks (lock_flag 1) or unlocks (0) an equipment; what the server took is kept here, and wins
/// over the loaded lists until the next start.
/// </summary>
public class LoadJsons_SetLockEquipment : ILoadJsonUserNlib<JsonData_SetLockEquipment, JsonData>
{
	public Action<bool> onFinish;
	public Action onError;
	public int user_equip_id;
	public int lock_flag;

	static Dictionary<int, int> locks = new Dictionary<int, int>();

	public static bool IsHaveLockEquipmentData(int user_equip_id)
	{
		return locks.ContainsKey(user_equip_id);
	}

	public static int GetLockEquipmentData(int user_equip_id)
	{
		int v;
		return locks.TryGetValue(user_equip_id, out v) ? v : 0;
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetLockEquipment.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"user_equip_id", user_equip_id},
			{"lock_flag", lock_flag},
		};
	}

	public override void OnLoad()
	{
		if (isSucceeded) {
			locks[user_equip_id] = lock_flag;
		} else if (onError != null) {
			onError();
		}
		if (onFinish != null) onFinish(!isSucceeded);
		base.OnLoad();
	}
}

public class JsonData_SetLockEquipment : JsonData { }
