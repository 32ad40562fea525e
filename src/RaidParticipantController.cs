using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// "Everyone's status" window of the raid history: the chosen boss's name, finder and number of
/// participants, and the players who fought it (GetRaidBattlePartUser) by their damage.
/// </summary>
public class RaidParticipantController : SystemBase<RaidParticipantController>
{
	/// <summary>
	/// The child named Window; it and its labels are looked up when used, as the layout builds
	/// them after this component.
	/// </summary>
	GameObject window { get { Transform t = transform.Find("Window"); return t == null ? null : t.gameObject; } }

	void Start()
	{
		CloseWindow();
	}

	UILabel label(string name)
	{
		return GetComponentsInChildren<UILabel>(true).FirstOrDefault(c => c.name == name);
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
		setLabel("members", string.Empty);
		var loader = gameObject.AddComponent<LoadJsons_GetRaidBattlePartUser>();
		loader.unique_id = unique_id;
		StartCoroutine(showMembers(loader));
		if (window != null)
		{
			window.SetActive(true);
		}
	}

	IEnumerator showMembers(LoadJsons_GetRaidBattlePartUser loader)
	{
		while (!loader.isLoaded())
		{
			yield return true;
		}
		setLabel("members", string.Join("\n", LoadJsons_GetRaidBattlePartUser.getRaidBattlePartUser().Values.OrderBy(c => c.rank)
			.Select(c => string.Format("{0}. {1} Lv{2} {3}", c.rank, c.nickname, c.level, c.damage)).ToArray()));
		Destroy(loader);
	}

	void CloseWindow()
	{
		if (window != null)
		{
			window.SetActive(false);
		}
	}
}
