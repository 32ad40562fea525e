/// <summary>
/// Raid ranking state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonRaidRanking : LLState_Lobby_DungeonChildBase<Lobby_DungeonRaidRanking> {
	public LLState_Lobby_DungeonRaidRanking() {
	}
}
