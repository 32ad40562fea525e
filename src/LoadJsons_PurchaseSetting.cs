/// <summary>
/// Setting of the purchase screen.
/// </summary>
public class LoadJsons_PurchaseSetting : ILoadJsonUserDefault<PurchaseSetting>
{
}
