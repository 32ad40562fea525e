/// <summary>
/// Inspector fade times of the lobby's base panels.
/// </summary>
[System.Serializable]
public class LobbyBaseUIPanelFader
{
	public float fadetime;
	public float start_fadetime;
	public float close_fadetime;
}
