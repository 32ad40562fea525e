/// <summary>
/// Master of the equipment.
/// </summary>
public class LoadJsons_MstEquip : ILoadJsonUserDefault<MstEquip>
{
}
