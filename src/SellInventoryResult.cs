using System;

/// <summary>
/// The answer of SellInventory: how many were sold and the money got.
/// </summary>
[Serializable]
public class SellInventoryResult : ISetting
{
	public int sellCount;
	public int getMoney;
	public int money;
}
