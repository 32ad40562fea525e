/// <summary>
/// Lobby child state for Lobby_FriendInvite that sets requestData on each activation, before the
/// base activation runs.
/// </summary>
public class LLState_Lobby_FriendInvite : LLState_Lobby_ChildBase<Lobby_FriendInvite> {
	public LLState_Lobby_FriendInvite(bool startup_setactive = false) : base(startup_setactive) {
	}

	public override void callActive() {
		this.requestData = true;
		base.callActive();
	}

	/// <summary>
	/// Set on every callActive call; nothing in this class clears it.
	/// </summary>
	public bool requestData;
}
