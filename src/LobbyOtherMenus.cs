/// <summary>
/// One entry of the other menu.
/// </summary>
[System.Serializable]
public class LobbyOtherMenus : ISetting
{
	public string name;
	public string state;
}
