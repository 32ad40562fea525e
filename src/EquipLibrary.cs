/// <summary>
/// One equipment the user has ever owned (key: the equipment id).
/// </summary>
[System.Serializable]
public class EquipLibrary : ISetting
{
	public int equipId;
}
