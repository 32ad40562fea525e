using System;

/// <summary>
/// Which quest: map, part and quest ids (as text); the base of the quest lists.
/// </summary>
[Serializable]
public class QuestInfo : ISetting
{
	public string mapId;
	public string partId;
	public string questId;

	public override string ToString()
	{
		return string.Format("{0}.{1}.{2}", mapId, partId, questId);
	}
}
