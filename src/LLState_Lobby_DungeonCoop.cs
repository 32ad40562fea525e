/// <summary>
/// Co-op helper list state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonCoop : LLState_Lobby_DungeonChildBase<Lobby_DungeonCoop> {
	public LLState_Lobby_DungeonCoop() {
	}
}
