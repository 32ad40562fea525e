/// <summary>
/// Lobby child state for Lobby_MissionList that sets requestList on each activation, before the
/// base activation runs.
/// </summary>
public class LLState_Lobby_MissionList : LLState_Lobby_ChildBase<Lobby_MissionList> {
	public LLState_Lobby_MissionList(bool startup_setactive = false) : base(startup_setactive) {
	}

	public override void callActive() {
		this.requestList = true;
		base.callActive();
	}

	/// <summary>
	/// Set on every callActive call; nothing in this class clears it.
	/// </summary>
	public bool requestList;
}
