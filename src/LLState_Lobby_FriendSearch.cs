/// <summary>
/// Friend search lobby child; all behaviour comes from the child base.
/// </summary>
public class LLState_Lobby_FriendSearch : LLState_Lobby_ChildBase<Lobby_FriendSearch> {
	public LLState_Lobby_FriendSearch(bool startup_setactive = false) : base(startup_setactive) {
	}
}
