/// <summary>
/// One tab of the shop (key: its shop id).
/// </summary>
[System.Serializable]
public class LobbyShopMenu : ISetting
{
	public string name;
}
