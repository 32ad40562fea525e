using System;

/// <summary>
/// The answer of EvolveInventory: the monster before and after its evolution.
/// </summary>
[Serializable]
public class EvolveInventoryResult : ISetting
{
	public int evolvedUserInventoryId;
	public int beforeInventoryId;
	public int afterInventoryId;
	public int cost;
}
