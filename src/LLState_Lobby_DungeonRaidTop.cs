/// <summary>
/// Raid top state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonRaidTop : LLState_Lobby_DungeonChildBase<Lobby_DungeonRaidTop> {
	public LLState_Lobby_DungeonRaidTop() {
	}
}
