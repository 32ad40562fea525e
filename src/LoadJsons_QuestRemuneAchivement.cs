using System.Linq;

/// <summary>
/// Master of the quest challenges (gold, silver, bronze) and their rewards.
/// </summary>
public class LoadJsons_QuestRemuneAchivement : ILoadJsonUserDefault<QuestRemuneAchivement>
{
	/// <summary>
	/// The challenges of one quest, empty when the master has none for it.
	/// </summary>
	public static QuestchallengeStatus GetMaster(int mapid, int partid, int questid)
	{
		var loader = GetInstance();
		var row = loader == null ? null : loader.GetAll().Values.FirstOrDefault(c => c.mapId == mapid && c.partId == partid && c.questId == questid);
		return row != null ? row.ToChallengeStatus() : new QuestchallengeStatus();
	}
}
