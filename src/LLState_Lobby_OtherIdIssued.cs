/// <summary>
/// Lobby child state for Lobby_OtherIdIssued that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherIdIssued : LLState_Lobby_ChildBase<Lobby_OtherIdIssued> {
	public LLState_Lobby_OtherIdIssued(bool startup_setactive = false) : base(startup_setactive) {
	}
}
