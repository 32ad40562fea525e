/// <summary>
/// One mission and its text.
/// </summary>
[System.Serializable]
public class MissionDetail : ISetting
{
	public string title;
	public string text;
}
