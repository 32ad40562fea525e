/// <summary>
/// Save record of the quests and maps whose opening was already told (a JSON list of QuestInfo).
/// </summary>
public class QuestInfoListJson : SaveJsonData
{
}
