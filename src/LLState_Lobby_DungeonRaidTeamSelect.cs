/// <summary>
/// Raid team select state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonRaidTeamSelect : LLState_Lobby_DungeonChildBase<Lobby_DungeonRaidTeamSelect> {
	public LLState_Lobby_DungeonRaidTeamSelect() {
	}
}
