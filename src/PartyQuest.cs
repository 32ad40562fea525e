/// <summary>
/// Kinds of quest a party is sent on.
/// </summary>
public class PartyQuest
{
	public enum QuestType
	{
		FREE = 0,
		BURNING_BATTLE = 1,
	}
}
