/// <summary>
/// Master of the items.
/// </summary>
public class LoadJsons_MstItem : ILoadJsonUserDefault<MstItem>
{
}
