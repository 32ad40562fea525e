using System;

/// <summary>
/// One product of a shop: what it gives, its cost and cost type, its row layout and its sale period.
/// </summary>
[Serializable]
public class ShopProductData : ISetting
{
	public int id;
	public string name;
	public string caption;
	public int price;
	public int costType;
	public int layoutType;
	public string image;
	public MyDateTime startDate;
	public MyDateTime endDate;
}
