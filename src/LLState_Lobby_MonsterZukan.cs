public class LLState_Lobby_MonsterZukan : LLState_Lobby_ChildBase<Lobby_MonsterZukan> {
	public LLState_Lobby_MonsterZukan(bool startup_setactive = false) : base(startup_setactive) {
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
