using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A message telling that a map or a quest part opened (key: any; target says which, ids say where).
/// </summary>
[Serializable]
public class QuestMessage : QuestInfo
{
	public enum targetname
	{
		map,
		quest,
	}

	public targetname target;
	public string message;

	/// <summary>
	/// The message of the table for the quest: a map message matches its map, a quest message its map and part.
	/// </summary>
	public static string getmessage(Dictionary<string, QuestMessage> table, QuestInfo quest)
	{
		var m = table.Values.FirstOrDefault(c => c.mapId == quest.mapId && (c.target == targetname.map || c.partId == quest.partId));
		return m == null ? quest.ToString() : m.message;
	}
}
