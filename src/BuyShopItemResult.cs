using System;

/// <summary>
/// The answer of BuyShopItem: the product bought; data_status_id names the statuses of a purchase.
/// </summary>
[Serializable]
public class BuyShopItemResult : ISetting
{
	public enum data_status_id
	{
		success = 0,
		max_item = 271001,
		max_inventory = 271002,
		cost_short = 271011,
		limit_buy_item = 271012,
	}
	public int shopProductId;
	public string name;
	public int count;
}
