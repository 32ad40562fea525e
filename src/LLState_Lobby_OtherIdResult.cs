/// <summary>
/// Lobby child state for Lobby_OtherIdResult that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherIdResult : LLState_Lobby_ChildBase<Lobby_OtherIdResult> {
	public LLState_Lobby_OtherIdResult(bool startup_setactive = false) : base(startup_setactive) {
	}
}
