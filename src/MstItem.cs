using System;

/// <summary>
/// Master row of one item (key: item id); category "10" is a gacha ticket.
/// </summary>
[Serializable]
public class MstItem : ISetting
{
	public string name;
	public string category;
}
