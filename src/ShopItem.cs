using UnityEngine;

/// <summary>
/// One row of a shop list: shows a product and asks its list to buy it when its button is tapped.
/// </summary>
public class ShopItem : UIControllBase
{
	public IShopListView ListView;
	public int layoutType;
	protected ShopProductData data;

	public void CreateImageByLayoutType(int type)
	{
		layoutType = type;
	}

	public void SetShopProductData(ShopProductData product)
	{
		data = product;
		setText("Label_name", product.name);
		setText("Label_caption", product.caption);
		setText("Label_price", product.price.ToString());
		var image = findObject<UISprite>("image");
		if (image != null && !string.IsNullOrEmpty(product.image)) image.spriteName = product.image;
		var btn = findTransform("btn_buy");
		if (btn != null) AddEventTrigger(btn.gameObject, this, "OnBuy");
	}

	void setText(string name, string text)
	{
		var label = findObject<UILabel>(name);
		if (label != null) label.text = text;
	}

	void OnBuy()
	{
		if (ListView != null && data != null) ListView.ExecBuyItem(data);
	}
}
