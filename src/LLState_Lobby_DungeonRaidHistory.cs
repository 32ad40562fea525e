/// <summary>
/// Raid history state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonRaidHistory : LLState_Lobby_DungeonChildBase<Lobby_DungeonRaidHistory> {
	public LLState_Lobby_DungeonRaidHistory() {
	}
}
