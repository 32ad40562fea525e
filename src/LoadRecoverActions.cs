/*
 * Maps load failure outcomes to recovery delegates that take an ILoadStreamInfo. Each delegate may
 * record the outcome on the source loader, then retry, show a dialog or send the game back to the
 * boot frame. Most delegates read a comma-separated message from Messages, filled in by getparam
 * with the result code, data status and error code. They split that message into a title, body and
 * button labels. Button actions close the dialog before changing state. The account delegates
 * delete stored accounts and reboot through OnBoot without recording an error.
 */
using System;

public static class LoadRecoverActions
{
	/// <summary>
	/// Each value is recorded by setError; every name matches its delegate, except that
	/// toAccountStop records toTitle.
	/// </summary>
	public enum ActionType
	{
		toError,
		noAction,
		toTitle,
		toVersionUp,
		toLogin,
		toRetry,
		toMaintenance
	}

	public static Action<ILoadStreamInfo> toError = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toError);
				// The message needs at least three comma-separated parts: a title, a body and the
				// single button label; fewer parts throw IndexOutOfRangeException, and a comma
				// inside the text shifts every later part.
				string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toError", getparam(info)).Split(',');

				var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
						DialogController.setActive(false);
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					}}}
				};
				DialogController.setActive(new string[2]{message[0],message[1]}, pop_up, DialogRequestManager.Request.RequestType.message);
			};

	public static Action<ILoadStreamInfo> noAction = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.noAction);
				// Clearing RecoverActions also removes the noAction entry that setError just
				// added, so the loader ends with no recorded error.
				info.From.error = null;
				info.From.RecoverActions.Clear();
			};

	public static Action<ILoadStreamInfo> toVersionUp = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toVersionUp);
				string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toVersionUp", getparam(info)).Split(',');
				var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
						PluginInterface.LaunchAppStore(LoaderSetting.instance.android_bundleIdentifier);
						DialogController.setActive(false);
						// After the store opens, the same dialog is shown again, so the player
						// cannot dismiss it, and each showing adds another toVersionUp entry to
						// RecoverActions.
						toVersionUp(info);
					}}}
				};
				
				DialogController.setActive(new string[2]{message[0],message[1]}, pop_up, DialogRequestManager.Request.RequestType.message);
			};

	public static Action<ILoadStreamInfo> toTitle = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toTitle);
				string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toTitle", getparam(info)).Split(',');
				var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.yes, new DialogController.Customize(){text=message[2], action = delegate() {
						DialogController.setActive(false);
						// Yes retries the load through toRetry; no abandons it for the boot frame;
						// the message needs four parts.
						toRetry(info);
					}}},
					{DialogController.selector.no, new DialogController.Customize(){text=message[3], action = delegate() {
						DialogController.setActive(false);
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					}}}
				};
				
				DialogController.setActive(new string[2]{message[0],message[1]}, pop_up, DialogRequestManager.Request.RequestType.message);
			};

	public static Action<ILoadStreamInfo> toLogin = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toLogin);
				var loginCheck = new LLState_LoginCheck(true);
				// execute_action runs the retry and only then releases the waiting flag that was
				// set below under the same info hash code.
				loginCheck.execute_action = delegate() {
					LocationEntityBase<LoginCheck>.RemoveLocation(loginCheck);
					toRetry(info);
					LoadBase.isWaiting(false, info.GetHashCode());
				};
				// The waiting flag is raised before the login check is queued, so the load counts
				// as waiting while the frame finishes any state change.
				LoadBase.isWaiting(true, info.GetHashCode());
				// An additive state is refused while the frame changes state: it waits for the change to end.
				QueboxCollection.createQueboxAndAddQue("LoadRecoverActions.toLogin", () => !BackGroundFrame.isChangeLocation, () => BackGroundFrame.additive_state = loginCheck);
			};

	public static Action<ILoadStreamInfo> toRetry = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toRetry);
				// Reload restarts the same loader, which then runs its recover actions again on a
				// new failure.
				info.From.Reload();
			};
	
	public static Action<ILoadStreamInfo> toMaintenance = delegate(ILoadStreamInfo info) {
				setError(info, ActionType.toMaintenance);
				string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toMaintenance", getparam(info)).Split(',');
				var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.yes, new DialogController.Customize(){text=message[2], action = delegate() {
						// A fifth message part names a page to show. Text containing ".htm", such
						// as "maint.html", is appended to the S3 base URL. Any other text is used
						// as given.
						if(message.Length >= 5){
							var b = new BannerList();
							if(message[4].Contains(".htm")){
								b.SubCategory = string.Format ("{0}{1}", LoaderSetting_Method.urltarget_instance.S3, message[4]);
							}else{
								b.SubCategory = message[4];
							}
							var state = new LLState_WebPageBanner(b);
							// The banner state carries a callback that shows this maintenance
							// dialog again.
							state.AddCallback = delegate() {
								toMaintenance(info);
							};
							BackGroundFrame.additive_state = state;
							DialogController.setActive(false);
						}else{
							DialogController.setActive(false);
							toRetry(info);
						}
					}}},
					{DialogController.selector.no, new DialogController.Customize(){text=message[3], action = delegate() {
						DialogController.setActive(false);
						// The boot location is cleared before the new boot frame is created, which
						// the plain toError and toTitle paths do not do.
						LLState_BootFrame.ClearBootLoacation();
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					}}}
				};
				
				DialogController.setActive(new string[2]{message[0],message[1]}, pop_up, DialogRequestManager.Request.RequestType.message);
			};

	public static Action<ILoadStreamInfo> toResetAccount = delegate(ILoadStreamInfo info) {
				// The message needs four parts, and the whole array, not just the first two parts,
				// is handed to the dialog as its text.
				var message = getMessageNoaccount(getparam(info));
			var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.yes, new DialogController.Customize(){text=message[2], action = delegate() {
							DialogController.setActive(false);
							Account.DeleteAll();
							var onboot = UnityEngine.Object.FindObjectOfType<OnBoot>();							
							// Reboot receives a callback that invokes whatever action it is given
							// at once.
							onboot.Reboot((exec)=>exec());
						}}},
						{DialogController.selector.no, new DialogController.Customize(){text=message[3], action = delegate() {
							DialogController.setActive(false);
							BackGroundFrame.next_state = new LLState_BootFrame(true);
						}}}
			};				
			DialogController.setActive(message, pop_up, DialogRequestManager.Request.RequestType.message);
			
		};

		public static Action<ILoadStreamInfo> toResetAccountOnTakeoverd = delegate(ILoadStreamInfo info) {
				// Unlike toResetAccount, the only button deletes accounts and reboots, so there is
				// no way back to the boot frame.
				var message = getMessageAlreadyTakeover(getparam(info));
			var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
						{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
							DialogController.setActive(false);
							Account.DeleteAll();
						var onboot = UnityEngine.Object.FindObjectOfType<OnBoot>();							
						onboot.Reboot((exec)=>exec());

						}}}
			};				
			DialogController.setActive(message, pop_up, DialogRequestManager.Request.RequestType.message);
			
		};

	public static Action<ILoadStreamInfo> toNeedTakeOver = delegate(ILoadStreamInfo info) {
				var message = getMessagetoNeedTakeOver(getparam(info));
			var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
						{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
							DialogController.setActive(false);
							Account.DeleteAll();
						var onboot = UnityEngine.Object.FindObjectOfType<OnBoot>();							
						onboot.Reboot((exec)=>exec());
						
						}}}
			};				
			DialogController.setActive(message, pop_up, DialogRequestManager.Request.RequestType.message);
			
		};

	public static Action<ILoadStreamInfo> toSameBackupAccount = delegate(ILoadStreamInfo info) {
				var message = getMessagetoSameBackupAccount(getparam(info));
			var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
						{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
							// The only button just closes the dialog; no error is recorded and the
							// load is neither retried nor reset.
							DialogController.setActive(false);
						}}}
			};				
			DialogController.setActive(message, pop_up, DialogRequestManager.Request.RequestType.message);
			
		};

	public static Action<ILoadStreamInfo> toAccountStop = delegate(ILoadStreamInfo info) {
				// The outcome is recorded as toTitle, since ActionType has no account-stop value.
				setError(info, ActionType.toTitle);
				string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toAccountStop", getparam(info)).Split(',');
				var pop_up = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize>(){
					{DialogController.selector.cancel, new DialogController.Customize(){text=message[2], action = delegate() {
						// The only button quits the application, so loading never resumes from
						// here.
						UnityEngine.Application.Quit();
					}}}
				};
				
				DialogController.setActive(message, pop_up, DialogRequestManager.Request.RequestType.message);
			};


	#region tools

	static void setError(ILoadStreamInfo info, ActionType t)
	{
		// The warning is logged even for a null info, which is then neither recorded nor marked as
		// an error.
		Debug.LogWarning ("RecoverActions: {0}   {1}", t.ToString(), info == null ? "null" : info.From.GetType().ToString());
		if (info != null) {
			info.From.RecoverActions.Add (t);
			info.From.error = t.ToString ();
		}
	}

	static object[] getparam(ILoadStreamInfo info)
	{
		// The result always has three slots: a null info gives three nulls, and a null From gives
		// 0 for the result code and data status.
		return (info == null) ? new object[3] : new object[3]{((info.From != null)  ? info.From.response_container.result_code : 0), ((info.From != null)  ? info.From.response_container.data_status : 0), info.errorInfo == null ? null : info.errorInfo.code};
	}

	static string[] getMessageNoaccount(object[] obj = null)
	{
		// A null argument becomes an empty array before it is passed to Messages.get.
		return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toResetAccount", obj??new object[0] ).Split(',');
	}

	static string[] getMessageAlreadyTakeover(object[] obj = null)
	{
		return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toResetAccountOnTakeoverd", obj??new object[0] ).Split(',');
	}
	
	static string[] getMessagetoNeedTakeOver(object[] obj = null)
	{
		return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toNeedTakeOver", obj??new object[0] ).Split(',');
	}

		static string[] getMessagetoSameBackupAccount(object[] obj = null)
	{
		return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "RecoverActions.toSameBackupAccount", obj??new object[0] ).Split(',');
	}
	#endregion
}
