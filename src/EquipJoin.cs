/// <summary>
/// One equipment: its master row and, when the user owns it, the user's record.
/// </summary>
[System.Serializable]
public class EquipJoin
{
	public MstEquip mst { get; set; }
	public EquipUserData trn { get; set; }
}
