/// <summary>
/// Advent (kourin) dungeon state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonKourin : LLState_Lobby_DungeonChildBase<Lobby_DungeonKourin> {
	public LLState_Lobby_DungeonKourin() {
	}
}
