using System;

/// <summary>
/// One kind of item in the user's item box (key: item id) and how many the user holds.
/// </summary>
[Serializable]
public class GetItemUserData : ISetting
{
	int _item_id;
	public int item_id { get { return _item_id; } set { _item_id = value; index = value.ToString(); } }
	public int num;
}
