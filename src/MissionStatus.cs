/// <summary>
/// The state of one of the user's missions (index: the mission of LoadJsons_MissionDetail); state 1: achieved.
/// </summary>
[System.Serializable]
public class MissionStatus : ISetting
{
	public int state;
}
