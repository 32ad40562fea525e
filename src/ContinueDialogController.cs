/*
 * Shows a continue-or-give-up window and runs the caller's callbacks. Awake finds the two buttons
 * by child name, binds their events and hides their parent window. OpenMainWindow stores both
 * callbacks and shows the window; close clears them, and IsOpenMainWindow treats a set give-up
 * callback as "open". A continue sends the running quest's instance id through a loader, waits on
 * a quebox, then revives every dead player before the continue callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Continue dialog after a game over: a continue asks the server (ContinueQuest) and revives
/// the fallen players; giving up ends the quest.
/// </summary>
public class ContinueDialogController : SystemBase<ContinueDialogController>
{
	GameObject window;
	Action onContinue;
	Action onGiveUp;

	void Awake()
	{
		window = gameObject;
		foreach (var b in new[] { new[] { "btn_continue", "Event_Select_Continue" }, new[] { "btn_giveup", "Event_Select_GiveUp" } })
		{
			// The search includes inactive children, so buttons are found even when their window
			// is hidden.
			Transform t = GetComponentsInChildren<Transform>(true).FirstOrDefault(c => c.name == b[0]);
			if (t != null)
			{
				LPDNGUI.AddEventTrigger(t.gameObject, this, b[1]);
				// The window is the buttons' parent (the layout's loader objects sit beside it).
				window = t.parent == transform ? gameObject : t.parent.gameObject;
			}
		}
		// If the buttons sit directly under this object, it is the window itself and is never
		// hidden.
		if (window != gameObject)
		{
			window.SetActive(false);
		}
	}

	public bool IsOpenMainWindow()
	{
		return window != null && window.activeInHierarchy && onGiveUp != null;
	}

	public void OpenMainWindow(Action continueAction, Action giveupAction)
	{
		onContinue = continueAction;
		onGiveUp = giveupAction;
		window.SetActive(true);
	}

	void close()
	{
		onContinue = null;
		onGiveUp = null;
		if (window != gameObject)
		{
			window.SetActive(false);
		}
	}

	void Event_Select_Continue()
	{
		Quest quest = LocationEntityBase<Quest>.getInstance();
		if (quest == null || onContinue == null)
		{
			return;
		}
		// Captured now because close nulls onContinue before the reply handler finishes.
		Action done = onContinue;
		var loader = gameObject.AddComponent<LoadJsons_QuestContinue>();
		loader.mSendContinueID = quest.questtelegram.QuestStartResultData.instanceId;
		QueboxCollection.createQueboxAndAddQue("ContinueDialogController.Continue", () => loader.isLoaded(), () => {
			bool ok = loader.mDataStatus == 0;
			Destroy(loader);
			if (!ok)
			{
				Debug.LogWarning("continue refused : {0}", loader.mDataStatus);
				if (loader.mDataStatus == (int)LoadJsons_QuestContinue.DATA_STATUS.SHORT_OF_POINT)
				{
					// Too few stones: the player is told; no purchase screen opens in battle, the continue dialog stays.
					string[] message = Messages.get(transform, "ContinueDialogController.Eror_StoneNotEnough").Split(',');
					// The message text is split by commas into title, body and button label.
					DialogController.setActive(new string[] { message[0], message[1] }, new Dictionary<DialogController.selector, DialogController.Customize>
					{
						{ DialogController.selector.middle, new DialogController.Customize() { text = message[2], action = () => DialogController.setActive(false) } }
					}, DialogRequestManager.Request.RequestType.message);
				}
				return;
			}
			// ToArray takes the list of dead players before any revive runs.
			foreach (GameObject dead in ObjectPlayer.GetAllPlayerList().Where(c => c != null && !ObjectCharacterTemp.GetTemp<GaugeController>(c).isAlive()).ToArray())
			{
				ObjectCharacterTemp.GetTemp<CharacterCore>(dead).Revive();
			}
			close();
			done();
		});
	}

	void Event_Select_GiveUp()
	{
		// Copied first because close clears onGiveUp.
		Action act = onGiveUp;
		close();
		if (act != null)
		{
			act();
		}
	}
}
