/// <summary>
/// Dungeon area select popup state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonAreaSelectPopup : LLState_Lobby_DungeonChildBase<Lobby_DungeonAreaSelectPopup> {
	public LLState_Lobby_DungeonAreaSelectPopup() {
	}
}
