/// <summary>
/// A member or support slot of the quest team page; it works as the team screen's slot does.
/// </summary>
public class QuestTeamMenuCard : MonsterHenseiMenuCard
{
}
