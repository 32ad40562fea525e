/// <summary>
/// One setting of the shop screen.
/// </summary>
[System.Serializable]
public class LobbyShopSetting : ISetting
{
	public string value;
}
