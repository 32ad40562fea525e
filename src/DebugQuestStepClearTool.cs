/*
 * Start runs as a coroutine. It turns the start and end ids into integer keys and keeps the merged
 * sub quest masters that lie between them, in order. For each one it adds a LoadJsons_QuestStart
 * and polls it every frame, then passes that start result to a LoadJsons_QuestEnd, polled the same
 * way. Each loader is destroyed before the next is added.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Debug tool: clears every sub quest from start to end (map.part.quest order) by starting and
/// ending each on the server, spending its stamina; removes itself when done or refused.
/// </summary>
public class DebugQuestStepClearTool : MonoBehaviour
{
	public QuestInfo start;
	public QuestInfo end;

	/// <summary>
	/// A part that does not parse becomes 0, since TryParse writes 0 on failure: "3", "x", "12"
	/// gives {3, 0, 12}.
	/// </summary>
	static int[] key(string map, string part, string quest)
	{
		int m, p, s;
		int.TryParse(map, out m);
		int.TryParse(part, out p);
		int.TryParse(quest, out s);
		return new[] { m, p, s };
	}

	/// <summary>
	/// The first differing element decides: {1, 2, 5} against {1, 3, 0} gives -1, because 2 &lt; 3.
	/// </summary>
	static int compare(int[] a, int[] b)
	{
		for (int i = 0; i < 3; i++)
		{
			if (a[i] != b[i]) return a[i].CompareTo(b[i]);
		}
		return 0;
	}

	IEnumerator Start()
	{
		int[] from = key(start.mapId, start.partId, start.questId);
		int[] to = key(end.mapId, end.partId, end.questId);
		// Both ends are inclusive, and the three-level sort matches compare's order.
		var subs = QuestListSubTrn.mergeMaster().Values
			.Select(c => new { sub = c, k = key(c.mapId, c.partId, c.questId) })
			.Where(c => compare(c.k, from) >= 0 && compare(c.k, to) <= 0)
			.OrderBy(c => c.k[0]).ThenBy(c => c.k[1]).ThenBy(c => c.k[2]).ToList();
		foreach (var entry in subs)
		{
			int[] k = entry.k;
			Debug.Log("DebugQuestStepClearTool : {0}.{1}.{2}", k[0], k[1], k[2]);
			var qs = gameObject.AddComponent<LoadJsons_QuestStart>();
			qs.map_id = k[0];
			qs.part_id = k[1];
			qs.quest_id = k[2];
			qs.deck_id = 1;
			while (!qs.isLoaded())
			{
				yield return true;
			}
			QuestStartResult result = LoadJsons_QuestStart.getQuestStartResult();
			Destroy(qs);
			// A null start result ends the loop, so no later sub quest is tried.
			if (result == null)
			{
				break;
			}
			var qe = gameObject.AddComponent<LoadJsons_QuestEnd>();
			qe.send_instanceId = result.instanceId;
			qe.telegram = new QuestCheckTelegram { mapid = k[0], partid = k[1], questid = k[2], deck_id = 1, onclear = true, QuestStartResultData = result };
			while (!qe.isLoaded())
			{
				yield return true;
			}
			Destroy(qe);
		}
		// This destroys the whole game object, not only this component.
		Destroy(gameObject);
	}
}
