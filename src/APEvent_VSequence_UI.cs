/*
 * Handles attach messages and input for the sequence play screen. Most attach handlers register
 * the sent object with ISequenceHundle under a fixed category. Touch events either close the log
 * panel or signal the static sequencer to advance. The sequencer field must be set before a screen
 * touch reaches the else branch.
 */
using UnityEngine;

internal class APEvent_VSequence_UI : AttachPrefabEvent_Base
{
	public static ISequenceHundle sequencer;

	private void Attach_MessageWindow(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.message, args.element, args.gameObject);
	}

	void Attach_PlayerNameArea(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.playername, args.element, args.gameObject);
	}
	
	void Attach_Charancter(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.chara, args.element, args.gameObject);
	}
	
	void Attach_LogButton(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.logbutton, args.element, args.gameObject);
	}
	
	void Attach_LogWindow(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.logwindow, args.element, args.gameObject);
	}
	
	void Attach_NextIcon(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.nexticon, args.element, args.gameObject);
	}
	
	void Attach_SkipButton(VALVORIASendMessageTelegram args) {
		// A panel is added only if none exists. Its depth comes from the message parameter, and
		// int.Parse throws if that is not a number.
		if(args.gameObject.GetComponent< UIPanel >()==null){
			var panel = args.gameObject.AddComponent< UIPanel >();
			panel.depth = int.Parse(args.Parameter);
		}
	}

	void Attach_EyeCatch(VALVORIASendMessageTelegram args) {
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.eyecatch, args.element, args.gameObject);
		// The eye-catch object is registered first and then hidden.
		args.gameObject.SetActive(false);
	}

	///-----------------------------------------
	/// サーフォンイベント
	///-----------------------------------------
	void Event_The_Touch_Screen()
	{
		// eyecatch中は反応しないように
		if(!IsActive())
			return;

		bool is_activeSelf = SequenceLogPanelController.getInstance().gameObject.activeSelf;
		// While the log panel is open, a touch closes it instead of advancing the sequence.
		if(is_activeSelf) {
			SequenceLogPanelController.setActive(!is_activeSelf, null);
		} else {
			sequencer.touched = true;
		}
	}

	void Event_The_Touch_LogView()
	{
		StaticEvent_The_Touch_LogView();
	}

	public static void StaticEvent_The_Touch_LogView()
	{
		// Flips the log panel's visibility, so the same call both opens and closes it.
		bool is_activeSelf = SequenceLogPanelController.getInstance().gameObject.activeSelf;
		SequenceLogPanelController.setActive(!is_activeSelf, null);
	}

	private void Event_Select_Skip() {
		Debug.Log ("call Event_Select_Skip");

		ISequenceHundle.executeSkip();
	}

	void Event_Select_EyeCatch() {
	}
}
