/// <summary>
/// Dungeon sub-menu (quest list) state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonSubMenu : LLState_Lobby_DungeonChildBase<Lobby_DungeonSubMenu> {
	public LLState_Lobby_DungeonSubMenu() {
	}
}
