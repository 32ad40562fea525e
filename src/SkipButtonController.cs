/*
 * Singleton skip button whose visibility is set by its child widget's alpha. Awake gives it a
 * UIPanel at depth 330 and hides it. SetActive stores an optional callback. The skip event then
 * runs that callback once, or opens a confirmation dialog when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkipButtonController : SystemBase<SkipButtonController>
{
	void Awake()
	{
		gameObject.AddComponent<UIPanel>().depth = 330;
		widget = GetComponentInChildren<UIWidget>();
		SetActive (false);
	}

	[SerializeField] UIWidget widget;
	public System.Action OnSkipAction;
	public static void SetActive(bool flag, System.Action onskip = null)
	{
		Debug.Log ("<color=#fff000>SkipButtonController : {0}/ {1}</color>", flag, Instance);
		if (!Instance || !Instance.widget)
			return;

		// Hides the button with alpha 0. Each call replaces the stored callback, so omitting
		// onskip clears it.
		Instance.widget.alpha = flag ? 1 : 0;
		Instance.OnSkipAction = onskip;
	}

	public static void Event_Button_Skip_Common ()
	{
		if (Instance && Instance.OnSkipAction != null)
		{
			Instance.OnSkipAction ();
			Instance.OnSkipAction = null;
		}
		else if (Instance)
		{
			Instance.Event_Button_Skip ();
		}
	}


	void Event_Button_Skip ()
	{
		// Fields 2 and 3 of the comma-split message are the button texts; the left button switches
		// to the boot frame state.
		var strs = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance ().transform, "SkipButtonController.Event_Button_Skip").Split (',');
		Dictionary <DialogController.selector,DialogController.Customize> info = new Dictionary <DialogController.selector,DialogController.Customize> {
			{DialogController.selector.LEFT,	new DialogController.Customize{ text = strs [2], action = ()	=>	{ DialogController.setActive (false);BackGroundFrame.next_state = new LLState_BootFrame (true);}}},
			{DialogController.selector.RIGHT,	new DialogController.Customize{ text = strs [3], action = ()	=>			{ DialogController.setActive (false);}}},
		};
		DialogController.setActive (strs, info,DialogRequestManager.Request.RequestType.message);
	}
}
