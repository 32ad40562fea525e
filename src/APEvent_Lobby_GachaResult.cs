/*
 * Handles the result screen's buttons. Back removes the result location and reopens the gacha. The
 * not-enough and draw-again actions first ask through a two-button dialog. A confirmed draw
 * replaces the LoadJsons_GachaMain component with a new request, and its result goes back to this
 * object's components by SendMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Events of the gacha result screen: back to the gacha, or draw again from the result.
/// </summary>
class APEvent_Lobby_GachaResult : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Set by the warning callback so that a finish coming after a warning shows no result; each
	/// new draw clears it.
	/// </summary>
	private bool isApiError;

	protected override Type backState()
	{
		return typeof(LLState_Lobby_Gasha);
	}

	/// <summary>
	/// Closes the result screen and shows the gacha again with its settings reloaded.
	/// </summary>
	private void Event_Result_Back()
	{
		closeResult();
		changeState(typeof(LLState_Lobby_Gasha));
		APEvent_Lobby_Gasha.Event_Select_Update();
	}

	private void closeResult()
	{
		var state = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_GachaResult>();
		if (state != null) {
			LocationEntityBase<BackGroundFrame>.RemoveLocation(state);
		}
	}

	private void confirm(string key, Action onYes)
	{
		// The message holds comma-separated title, body, right-button and left-button texts, so it
		// needs at least four parts.
		var text = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, key).Split(',');
		var DialogActionList = new Dictionary<DialogController.selector, DialogController.Customize>();
		// Only the right button runs onYes, and it closes the dialog before doing so.
		DialogActionList.Add(DialogController.selector.right, new DialogController.Customize(){ text = text[2], action = () => { DialogController.setActive(false); onYes(); } });
		DialogActionList.Add(DialogController.selector.left, new DialogController.Customize(){ text = text[3], action = () => { DialogController.setActive(false); } });
		DialogController.setActive(new string[]{ text[0], text[1] }, DialogActionList, DialogRequestManager.Request.RequestType.message);
	}

	private void Event_NotEnough_Stone()
	{
		confirm("APEvent_Lobby_Gasha.Event_NotEnough_Stone", () => {
			closeResult();
			changeState(typeof(LLState_Purchase));
		});
	}

	private void Event_NotEnough_Inventry()
	{
		confirm("APEvent_Lobby_Gasha.Event_NotEnough_Inventry", () => {
			closeResult();
			changeState(typeof(LLState_Lobby_Shop));
		});
	}

	private void Event_Select_Lottery(Gachasetting gachasetting)
	{
		confirm("APEvent_Lobby_Gasha.Event_Select_Lottery", () => Lottery(gachasetting));
	}

	/// <summary>
	/// Draws again; the result screen clears its cards first and shows the new draw when it comes.
	/// </summary>
	private void Lottery(Gachasetting gachasetting)
	{
		LoadJsons_GachaMain myJson = gameObject.GetComponent<LoadJsons_GachaMain>();
		if (myJson) {
			// Destroy takes effect at the end of the frame, so until then the old component and
			// the new one both sit on this object.
			Destroy(myJson);
		}
		isApiError = false;
		SendMessage("AgainGacha");
		LoadJsons_GachaMain ljson = gameObject.AddComponent<LoadJsons_GachaMain>();
		ljson.gacha_id = gachasetting.gachaId;
		ljson.discharge_number = gachasetting.dischargeNumber;
		ljson.onFinish = (GachaMainResult val) => {
			if (!isApiError) {
				// The monster data is reloaded before SetLotteryResult, so the drawn cards are in
				// it when the result is shown.
				MonsterManager.Reload(false);
				SendMessage("SetLotteryResult", val);
			}
		};
		ljson.onWarning = (LoadJsons_GachaMain.DataStatus status) => {
			LoadJsons_GachaMain.WarningMessage(status);
			isApiError = true;
		};
	}
}
