/// <summary>
/// One tutorial story scene of the tutorial master.
/// </summary>
[System.Serializable]
public class MstTutorial : ISetting
{
	public int event_id;
}
