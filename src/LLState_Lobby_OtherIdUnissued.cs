/// <summary>
/// Lobby child state for Lobby_OtherIdUnissued that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherIdUnissued : LLState_Lobby_ChildBase<Lobby_OtherIdUnissued> {
	public LLState_Lobby_OtherIdUnissued(bool startup_setactive = false) : base(startup_setactive) {
	}
}
