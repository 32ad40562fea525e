/// <summary>
/// Login bonus screen; its close leads on to the event login bonus.
/// </summary>
public class LLState_LoginBonus : LLState_Base<LoginBonus> {
	public LLState_LoginBonus() {
	}

	public override void Execute() {
		ParameterUserProfile.StartDay();
		base.Execute();
	}
}
