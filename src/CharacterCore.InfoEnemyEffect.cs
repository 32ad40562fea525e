/// <summary>
/// Kinds of the info mark over a character (SetInfoEffect): an event enemy's mark shows at once.
/// </summary>
public partial class CharacterCore
{
	public enum InfoEnemyEffect
	{
		Normal = 0,
		Event = 1,
	}
}
