/// <summary>
/// Lobby child state for Lobby_OtherInquiry that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherInquiry : LLState_Lobby_ChildBase<Lobby_OtherInquiry> {
	public LLState_Lobby_OtherInquiry(bool startup_setactive = false) : base(startup_setactive) {
	}
}
