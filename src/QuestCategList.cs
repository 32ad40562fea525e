using System;

/// <summary>
/// Master row of one quest map (category); active and isEnabled are set from the user's map state.
/// </summary>
[Serializable]
public class QuestCategList : QuestInfo
{
	public string name;
	public int type;
	public string bundle;
	public string resource;
	public bool active;
	public bool isEnabled;
}
