using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// The user's state of one quest part; mergeMaster marks the master parts with it.
/// </summary>
[Serializable]
public class QuestListTrn : QuestInfo
{
	public bool isEnabled;

	/// <summary>
	/// The master parts that the user's data names (by map and part), with their isEnabled set.
	/// </summary>
	public static Dictionary<string, QuestList> mergeMaster()
	{
		var result = new Dictionary<string, QuestList>();
		var masters = ISettingGetter<JsonData, QuestList>.GetAll();
		foreach (var trn in ISettingGetter<JsonData_QuestListTrn, QuestListTrn>.GetAll().Values) {
			var m = masters.FirstOrDefault(c => c.Value.mapId == trn.mapId && c.Value.partId == trn.partId);
			if (m.Value == null) continue;
			m.Value.isEnabled = trn.isEnabled;
			result[m.Key] = m.Value;
		}
		return result;
	}
}
