/// <summary>
/// Co-op helper detail state; its behaviour comes from the dungeon child base.
/// </summary>
public class LLState_Lobby_DungeonCoopDetail : LLState_Lobby_DungeonChildBase<Lobby_DungeonCoopDetail> {
	public LLState_Lobby_DungeonCoopDetail() {
	}
}
