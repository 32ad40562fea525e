/*
 * Sends one deck's monster and equipment ids to the server as comma-joined lists.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Saves the monsters and equipment of one deck.
/// </summary>
public class LoadJsons_SetDeckData : ILoadJsonUserNlib<JsonData_SetDeckData, JsonData>
{
	public Action onFinish;
	public string deck_id;
	public List<string> user_inventory_ids = new List<string>();
	public List<string> user_equip_ids = new List<string>();

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetDeckData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		// Example: user_inventory_ids "12", "7" and "30" go out as "12,7,30", in list order; an
		// empty list goes out as an empty string.
		return new Dictionary<string, object>(){
			{"deck_id", deck_id},
			{"user_inventory_ids", string.Join(",", user_inventory_ids)},
			{"user_equip_ids", string.Join(",", user_equip_ids)},
		};
	}

	public override void OnLoad()
	{
		// onFinish runs on every load, with no check of success.
		if (onFinish != null) onFinish();
		base.OnLoad();
	}
}
