/// <summary>
/// Lobby child state for Lobby_OtherSocial that only forwards startup_setactive to the base.
/// </summary>
public class LLState_Lobby_OtherSocial : LLState_Lobby_ChildBase<Lobby_OtherSocial> {
	public LLState_Lobby_OtherSocial(bool startup_setactive = false) : base(startup_setactive) {
	}
}
