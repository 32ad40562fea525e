/// <summary>
/// Master of the store's paid products (key: the product id).
/// </summary>
public class LoadJsons_MstPaymentProduct : ILoadJsonUserDefault<MstPaymentProduct.Data>
{
	public override string getMyApiName()
	{
		return "MstPaymentProduct";
	}
}
