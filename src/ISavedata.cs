/// <summary>
/// Base of every record that SaveGame stores and reads (XML-serialized, one file per type).
/// </summary>
[System.Serializable]
public abstract class ISavedata
{
}
