/// <summary>
/// Friend menu screen, opened from the other tab.
/// </summary>
public class LLState_Lobby_Friend : LLState_Lobby_ChildBase<Lobby_Friend> {
	public LLState_Lobby_Friend(bool startup_setactive = false) : base(startup_setactive) {
	}
}
