/// <summary>
/// Setting of the entries of the other menu.
/// </summary>
public class LoadJsons_LobbyOtherMenus : ILoadJsonUserDefault<LobbyOtherMenus>
{
}
