using System;

/// <summary>
/// Additive state for a player without an account: after the agreement it makes a new account
/// through LLState_FixCreateAccount, whose end calls OnSuccessed.
/// </summary>
public class LLState_CreateAccount : LLState_Base<DummyLocation>
{
	static Action onSuccessed;
	Action successed;
	bool skipAgreement;

	public LLState_CreateAccount(Action successed = null, bool skipAgreement = false)
	{
		this.successed = successed;
		this.skipAgreement = skipAgreement;
	}

	public override void Execute()
	{
		onSuccessed = successed;
		callback += () => {
			if (skipAgreement || AgreementController.getInstance() == null) {
				create();
			} else {
				AgreementController.setActive(true, null, create);
			}
		};
		base.Execute();
	}

	void create()
	{
		if (!Account.isCreatedTmp) {
			Account.createTmp = new LoginCheckparams() { app_id = Guid.NewGuid().ToString("N") };
		}
		// A caller's action (the takeover, over the title) runs from the caller's screen, which stays.
		if (onSuccessed != null) {
			QueboxCollection.createQueboxAndAddQue("LLState_CreateAccount.create", () => !BackGroundFrame.isChangeLocation, () => BackGroundFrame.additive_state = new LLState_FixCreateAccount());
		} else {
			BackGroundFrame.next_state = new LLState_FixCreateAccount();
		}
	}

	/// <summary>
	/// Keeps the new account and logs in; when the server made none, offers to retry or go back
	/// to the title.
	/// </summary>
	public static void OnSuccessed()
	{
		if (Account.createTmp == null || string.IsNullOrEmpty(Account.createTmp.gameuser_id)) {
			var m = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ILoadJsonUserNlib.getMessage", 0, ApiTarget.Name.CreateAccount).Split(',');
			DialogController.setActive(m, () => {
				DialogController.setActive(false);
				BackGroundFrame.next_state = new LLState_FixCreateAccount();
			}, () => {
				DialogController.setActive(false);
				BackGroundFrame.next_state = new LLState_BootFrame(true);
			});
			return;
		}
		Account.SaveAccount();
		var act = onSuccessed;
		onSuccessed = null;
		if (act != null) {
			act();
		} else {
			BackGroundFrame.next_state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.need_login);
		}
	}

	public override void OnBackButton()
	{
	}
}
