/// <summary>
/// Character states as CharacterCore reads them from its state telegram: a character with no
/// state production going on is free to move.
/// </summary>
public static class CharacterStateControl
{
	public static class STATE
	{
		public const CharacterStateTelegram.State MOVING = CharacterStateTelegram.State.None;
	}
}
