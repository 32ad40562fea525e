using System.Linq;
using UnityEngine;

/// <summary>
/// "Everyone's status" window of the raid history: the chosen boss's name, finder and number of
/// participants.
/// </summary>
public class RaidParticipantController : SystemBase<RaidParticipantController>
{
	UILabel[] labels;
	GameObject window;

	void Awake()
	{
		labels = GetComponentsInChildren<UILabel>(true);
		window = transform.childCount > 0 ? transform.GetChild(0).gameObject : null;
		if (window != null)
		{
			window.SetActive(false);
		}
	}

	UILabel label(string name)
	{
		return labels.FirstOrDefault(c => c.name == name);
	}

	void setLabel(string name, object value)
	{
		UILabel l = label(name);
		if (l != null)
		{
			l.text = value == null ? string.Empty : value.ToString();
		}
	}

	/// <summary>
	/// Shows the boss of the unique id, from the current bosses or (history) the past ones.
	/// </summary>
	public void OpenWindow(string unique_id, bool current)
	{
		if (current)
		{
			RaidBossList boss = LoadJsons_RaidBossList.getList().Values.FirstOrDefault(c => c.uniqueId == unique_id);
			if (boss == null) return;
			setLabel("boss_name", boss.name);
			setLabel("discover", boss.discover);
			setLabel("participate", boss.participant);
		}
		else
		{
			RaidBossHistoryList boss = LoadJsons_RaidBossHistoryList.getList().Values.FirstOrDefault(c => c.uniqueId == unique_id);
			if (boss == null) return;
			setLabel("boss_name", boss.name);
			setLabel("discover", boss.discover);
			setLabel("participate", boss.participant);
		}
		if (window != null)
		{
			window.SetActive(true);
		}
	}

	void CloseWindow()
	{
		if (window != null)
		{
			window.SetActive(false);
		}
	}
}
