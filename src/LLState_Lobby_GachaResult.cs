/// <summary>
/// Gacha result screen; Setting holds the draw that the screen shows.
/// </summary>
public class LLState_Lobby_GachaResult : LLState_Lobby_ChildBase<Lobby_GachaResult> {
	public LLState_Lobby_GachaResult(GachaMainResult setting, bool startup_setactive = false) : base(startup_setactive) {
		this.Setting = setting;
	}

	public GachaMainResult Setting;
}
