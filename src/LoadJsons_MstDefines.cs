/// <summary>
/// Master of the game's fixed values.
/// </summary>
public class LoadJsons_MstDefines : ILoadJsonUserDefault<MstDefines>
{
}
