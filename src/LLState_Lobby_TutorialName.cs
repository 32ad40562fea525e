/// <summary>
/// Child state of the Lobby_TutorialName screen; it adds nothing to LLState_Lobby_ChildBase.
/// </summary>
public class LLState_Lobby_TutorialName : LLState_Lobby_ChildBase<Lobby_TutorialName> {
	public LLState_Lobby_TutorialName(bool startup_setactive = false) : base(startup_setactive) {
	}
}
