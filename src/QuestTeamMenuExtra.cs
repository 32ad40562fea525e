/// <summary>
/// Extra button of a quest team slot; it is usable only while its slot holds a monster.
/// </summary>
public class QuestTeamMenuExtra : MonsterHenseiMenuExtra
{
	public void SetButtonMask()
	{
		QuestTeamMenuCard card = GetComponentInParent<QuestTeamMenuCard>();
		SetButtonEnable(gameObject, card != null && card.monsterJoin != null);
	}
}
