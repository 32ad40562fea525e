/// <summary>
/// Ties the Lobby_DungeonRemuneration screen to the dungeon child state base and adds no behavior
/// of its own.
/// </summary>
public class LLState_Lobby_DungeonRemuneration : LLState_Lobby_DungeonChildBase<Lobby_DungeonRemuneration> {
	public LLState_Lobby_DungeonRemuneration() {
	}
}
