public class LLState_Lobby_MonsterHensei : LLState_Lobby_ChildBase<Lobby_MonsterHensei> {
	public LLState_Lobby_MonsterHensei(bool startup_setactive = false) : base(startup_setactive) {
	}

	/// <summary>
	/// Each entry asks the team screen to fetch the decks again.
	/// </summary>
	public override void callActive() {
		this.requestGetDeck = true;
		base.callActive();
	}

	public bool requestGetDeck;
}
