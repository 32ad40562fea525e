/*
 * Sends the lock flag for one monster and reports the outcome through onError and onFinish.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Locks (lock_flag 1) or unlocks (0) a monster against selling and combining.
/// </summary>
public class LoadJsons_SetLockInventory : ILoadJsonUserNlib<JsonData_SetLockInventory, JsonData>
{
	public Action<bool> onFinish;
	public Action onError;
	public int user_inventory_id;
	public int lock_flag;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetLockInventory.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"user_inventory_id", user_inventory_id},
			{"lock_flag", lock_flag},
		};
	}

	public override void OnLoad()
	{
		if (!isSucceeded && onError != null) onError();
		// onFinish gets true when the call failed and false when it succeeded; on a failure,
		// onError has already run.
		if (onFinish != null) onFinish(!isSucceeded);
		base.OnLoad();
	}
}
