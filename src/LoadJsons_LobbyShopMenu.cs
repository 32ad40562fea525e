/// <summary>
/// Setting of the tabs of the shop.
/// </summary>
public class LoadJsons_LobbyShopMenu : ILoadJsonUserDefault<LobbyShopMenu>
{
}
