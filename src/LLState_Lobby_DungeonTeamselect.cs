/// <summary>
/// Dungeon team select state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonTeamselect : LLState_Lobby_DungeonChildBase<Lobby_DungeonTeamselect> {
	public LLState_Lobby_DungeonTeamselect() {
	}
}
