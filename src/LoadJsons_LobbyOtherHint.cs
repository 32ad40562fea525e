/// <summary>
/// Setting of the hint pages of the other menu.
/// </summary>
public class LoadJsons_LobbyOtherHint : ILoadJsonUserDefault<LobbyOtherHint>
{
}
