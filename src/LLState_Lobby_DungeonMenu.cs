/// <summary>
/// Ties the Lobby_DungeonMenu screen to the dungeon child state base and adds no behavior of its
/// own.
/// </summary>
public class LLState_Lobby_DungeonMenu : LLState_Lobby_DungeonChildBase<Lobby_DungeonMenu> {
	public LLState_Lobby_DungeonMenu() {
	}
}
