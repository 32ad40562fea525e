using System;

/// <summary>
/// Login notice. With an action it is a full state whose close runs the action (to the lobby);
/// without one it is opened over the home and its close removes it.
/// </summary>
public class LLState_LoginNotice : LLState_Base<LoginNotice> {
	Action onClose;

	public LLState_LoginNotice(Action onClose) {
		this.onClose = onClose;
	}

	public override void callNonActive() {
		if (onClose != null) {
			onClose();
		} else {
			LocationEntityBase<BackGroundFrame>.RemoveLocation(this);
		}
	}
}
