using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// The user's state of one quest (opened, challenges got); mergeMaster marks the master quests with it.
/// </summary>
[Serializable]
public class QuestListSubTrn : QuestInfo
{
	[Serializable]
	public class ChallengeFlags
	{
		public bool gold;
		public bool silver;
		public bool bronze;
	}

	public bool isEnabled;
	public ChallengeFlags challengeFlags = new ChallengeFlags();

	/// <summary>
	/// The master quests that the user's data names (by map, part and quest), with isEnabled and challengeFlags set.
	/// </summary>
	public static Dictionary<string, QuestListSub> mergeMaster()
	{
		var result = new Dictionary<string, QuestListSub>();
		var masters = ISettingGetter<JsonData, QuestListSub>.GetAll();
		foreach (var trn in ISettingGetter<JsonData_QuestListSubTrn, QuestListSubTrn>.GetAll().Values) {
			var m = masters.FirstOrDefault(c => c.Value.mapId == trn.mapId && c.Value.partId == trn.partId && c.Value.questId == trn.questId);
			if (m.Value == null) continue;
			m.Value.isEnabled = trn.isEnabled;
			m.Value.challengeFlags = trn.challengeFlags ?? new ChallengeFlags();
			result[m.Key] = m.Value;
		}
		return result;
	}
}
