/// <summary>
/// Daily dungeon state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonDaily : LLState_Lobby_DungeonChildBase<Lobby_DungeonDaily> {
	public LLState_Lobby_DungeonDaily() {
	}
}
