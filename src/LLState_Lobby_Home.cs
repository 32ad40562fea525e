/// <summary>
/// Home tab; the present box and the mission list open over it.
/// </summary>
public class LLState_Lobby_Home : LLState_Lobby_TabBase<Lobby_Home> {
	public LLState_Lobby_Home(bool startup_setactive = false) : base(startup_setactive) {
		children = new ILocationLoaderOnState[] {
			new LLState_Lobby_PresentBox(false),
			new LLState_Lobby_MissionList(false),
		};
	}

	/// <summary>
	/// Each time the home is shown, its battle button follows the area map guide.
	/// </summary>
	public override void callActive() {
		APEvent_Lobby_Home.Check_Enable_BattleButton();
		base.callActive();
	}
}
