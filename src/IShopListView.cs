/// <summary>
/// Contract for a shop list view that carries out a purchase of the given product.
/// </summary>
public interface IShopListView
{
    void ExecBuyItem (ShopProductData shopItemData);
}
