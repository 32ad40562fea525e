using System;

/// <summary>
/// The answer of CombineInventory: the base monster before and after, and how the combine went.
/// </summary>
[Serializable]
public class CombineInventoryResult : ISetting
{
	public int userInventoryId;
	public int inventoryId;
	public int beforeLevel;
	public int afterLevel;
	public int beforeExp;
	public int afterExp;
	public int addExp;
	public int cost;
	public int successType;
	public int skillLevelUp;
}
