public class LLState_Lobby_FriendList : LLState_Lobby_ChildBase<Lobby_FriendList> {
	public LLState_Lobby_FriendList(bool startup_setactive = false) : base(startup_setactive) {
	}

	/// <summary>
	/// Each entry asks for a fresh friend list.
	/// </summary>
	public override void callActive() {
		this.requestList = true;
		base.callActive();
	}

	public bool requestList;
}
