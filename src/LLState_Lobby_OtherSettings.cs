/// <summary>
/// Settings screen; OnBattle picks the variant of its prefabs shown during a battle.
/// </summary>
public class LLState_Lobby_OtherSettings : LLState_Lobby_ChildBase<Lobby_OtherSettings> {
	public LLState_Lobby_OtherSettings(bool startup_setactive = false, bool onBattle = false) : base(startup_setactive) {
		this.OnBattle = onBattle;
	}

	public bool OnBattle;
}
