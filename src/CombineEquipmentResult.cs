using System;

/// <summary>
/// The answer of CombineEquipment: the base equipment before and after.
/// </summary>
[Serializable]
public class CombineEquipmentResult : ISetting
{
	public int userEquipmentId;
	public int equipId;
	public int beforeLevel;
	public int afterLevel;
	public int beforeExp;
	public int afterExp;
	public int addExp;
	public int cost;
	public int successType;
}
