/// <summary>
/// Child state of the Lobby_OtherItem screen, with its base behaviour unchanged.
/// </summary>
public class LLState_Lobby_OtherItem : LLState_Lobby_ChildBase<Lobby_OtherItem> {
	public LLState_Lobby_OtherItem(bool startup_setactive = false) : base(startup_setactive) {
	}
}
