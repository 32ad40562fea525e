using System;

/// <summary>
/// Master row of one quest part of a map; isEnabled is set from the user's part state.
/// </summary>
[Serializable]
public class QuestList : QuestInfo
{
	public string name;
	public bool isEnabled;
	public QuestCategList categ;
}
