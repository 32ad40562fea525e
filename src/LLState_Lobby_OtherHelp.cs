/// <summary>
/// Help screen, opened over the current screen; args names the page asked for (null: the top).
/// </summary>
public class LLState_Lobby_OtherHelp : LLState_Lobby_ChildBase<Lobby_OtherHelp> {
	public LLState_Lobby_OtherHelp(object args) : base(true) {
		this.args = args;
	}

	public object args;
}
