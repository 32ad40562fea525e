/// <summary>
/// Child state of the Lobby_OtherHint screen, with its base behaviour unchanged.
/// </summary>
public class LLState_Lobby_OtherHint : LLState_Lobby_ChildBase<Lobby_OtherHint> {
	public LLState_Lobby_OtherHint(bool startup_setactive = false) : base(startup_setactive) {
	}
}
