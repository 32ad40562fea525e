using System;

/// <summary>
/// The answer of SellEquipment: how many were sold and the money got.
/// </summary>
[Serializable]
public class SellEquipmentResult : ISetting
{
	public int sellCount;
	public int getMoney;
	public int money;
}
