/*
 * Opens a login error dialog using the message keyed "ErrorLocation." plus the error kind, split
 * on commas. The first two parts become the dialog text and the third becomes the button label,
 * with any missing part left empty. Pressing the button closes the dialog and sets the next state
 * to a new boot frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Login error location: a dialog for the error kind, whose button goes back to the title.
/// </summary>
public class ErrorLocation : LocationDefault<ErrorLocation>
{
	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }

	public void createDialog(LLState_LoginError.Viewtype type)
	{
		string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ErrorLocation." + type.ToString()).Split(',');
		var pop_up = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{DialogController.selector.cancel, new DialogController.Customize(){text = message.Length > 2 ? message[2] : string.Empty, action = delegate() {
				DialogController.setActive(false);
				BackGroundFrame.next_state = new LLState_BootFrame(true);
			}}}
		};
		DialogController.setActive(new string[2]{message[0], message.Length > 1 ? message[1] : string.Empty}, pop_up, DialogRequestManager.Request.RequestType.message);
	}
}
