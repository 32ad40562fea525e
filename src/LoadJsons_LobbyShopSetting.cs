/// <summary>
/// Setting of the shop screen.
/// </summary>
public class LoadJsons_LobbyShopSetting : ILoadJsonUserDefault<LobbyShopSetting>
{
}
