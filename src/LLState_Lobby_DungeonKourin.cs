/// <summary>
/// Advent (kourin) dungeon state: shown over the dungeon's map, which shows the advent category (event type 2).
/// </summary>
public class LLState_Lobby_DungeonKourin : LLState_Lobby_DungeonChildBase<Lobby_DungeonKourin> {
	public LLState_Lobby_DungeonKourin() {
	}

	public override void callActive() {
		base.callActive();
		APEvent_Lobby_Dungeon.ShowEventCategory(2);
	}
}
