public class LLState_Lobby_MonsterCardBox : LLState_Lobby_ChildBase<Lobby_MonsterCardBox> {
	public LLState_Lobby_MonsterCardBox(bool startup_setactive = false) : base(startup_setactive) {
	}

	/// <summary>
	/// The menu restarts on every activation.
	/// </summary>
	public override void callActive() {
		this.startMenu = true;
		base.callActive();
	}

	public bool startMenu;
}
