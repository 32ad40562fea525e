/// <summary>
/// One hint page of the other menu.
/// </summary>
[System.Serializable]
public class LobbyOtherHint : ISetting
{
	public string title;
	public string text;
}
