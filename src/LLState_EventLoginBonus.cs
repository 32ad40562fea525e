/// <summary>
/// Event login bonus screen; its close leads on to the login notice.
/// </summary>
public class LLState_EventLoginBonus : LLState_Base<EventLoginBonus> {
	public LLState_EventLoginBonus() {
	}
}
