/// <summary>
/// Lobby child state for Lobby_OtherNameModify that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherNameModify : LLState_Lobby_ChildBase<Lobby_OtherNameModify> {
	public LLState_Lobby_OtherNameModify(bool startup_setactive = false) : base(startup_setactive) {
	}
}
