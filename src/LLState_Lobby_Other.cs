/// <summary>
/// Other tab; the friend, settings, item, hint, id and social screens open over it.
/// </summary>
public class LLState_Lobby_Other : LLState_Lobby_TabBase<Lobby_Other> {
	/// <summary>
	/// The tab passes its own startup_setactive to the base, while each child is built with false.
	/// </summary>
	public LLState_Lobby_Other(bool startup_setactive = false) : base(startup_setactive) {
		// LLState_Lobby_TabBase.changeSubState matches these by exact type, and it sets a child as
		// BackGroundFrame.additive_state only when that type is picked and not already there; a
		// screen not listed here is not opened by the tab's changeSubState.
		children = new ILocationLoaderOnState[] {
			new LLState_Lobby_Friend(false),
			new LLState_Lobby_FriendList(false),
			new LLState_Lobby_FriendNotice(false),
			new LLState_Lobby_FriendSearch(false),
			new LLState_Lobby_FriendInvite(false),
			new LLState_Lobby_OtherItem(false),
			new LLState_Lobby_OtherHint(false),
			new LLState_Lobby_OtherInquiry(false),
			new LLState_Lobby_OtherSettings(false),
			new LLState_Lobby_OtherNameModify(false),
			new LLState_Lobby_OtherSocial(false),
			new LLState_Lobby_OtherTwitter(false),
			new LLState_Lobby_OtherIdIssued(false),
			new LLState_Lobby_OtherIdUnissued(false),
			new LLState_Lobby_OtherIdResult(false),
		};
	}
}
