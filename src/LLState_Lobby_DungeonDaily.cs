/// <summary>
/// Daily dungeon state: shown over the dungeon's map, which shows the daily category (event type 1).
/// </summary>
public class LLState_Lobby_DungeonDaily : LLState_Lobby_DungeonChildBase<Lobby_DungeonDaily> {
	public LLState_Lobby_DungeonDaily() {
	}

	public override void callActive() {
		base.callActive();
		APEvent_Lobby_Dungeon.ShowEventCategory(1);
	}
}
