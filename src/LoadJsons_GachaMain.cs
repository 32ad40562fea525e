/*
 * Sends one gacha draw with gacha_id and discharge_number; a successful answer's first row goes to
 * onFinish, while a server status listed in DataStatus goes to onWarning, whose handler can pass
 * it to WarningMessage for a one-button dialog.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Draws from the gacha gacha_id; a status tells why the draw could not be made.
/// </summary>
public class LoadJsons_GachaMain : ILoadJsonUserNlib<JsonData_GachaMain, GachaMainResult>
{
	public enum DataStatus
	{
		space_short = 211001,
		cost_short = 211002,
		invalid_term = 211003,
	}
	public Action<GachaMainResult> onFinish;
	public Action<DataStatus> onWarning;
	public int gacha_id;
	public int discharge_number;

	/// <summary>
	/// Shows the message of the status (title, body, button) and closes it on the button.
	/// </summary>
	public static void WarningMessage(DataStatus status)
	{
		// The text for, say, cost_short is read from key LoadJsons_GachaMain.cost_short and split
		// on commas into title, body and button label; absent parts become empty strings.
		var text = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LoadJsons_GachaMain." + status.ToString()).Split(',');
		var actions = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{DialogController.selector.right, new DialogController.Customize(){ text = text.Length > 2 ? text[2] : string.Empty, action = () => { DialogController.setActive(false); }}}
		};
		DialogController.setActive(new string[]{ text[0], text.Length > 1 ? text[1] : string.Empty }, actions, DialogRequestManager.Request.RequestType.message);
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.GachaMain.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){
			{"gacha_id", gacha_id},
			{"discharge_number", discharge_number},
		};
	}

	public override void OnDataStatus(int status)
	{
		// Codes outside DataStatus, such as 211004, are dropped here rather than cast to an
		// unnamed member.
		if (onWarning != null && Enum.IsDefined(typeof(DataStatus), status)) onWarning((DataStatus)status);
	}

	public override void OnLoad()
	{
		var result = Get("0");
		// On failure or an empty answer onFinish is not called at all.
		if (onFinish != null && isSucceeded && result != null) onFinish(result);
		base.OnLoad();
	}
}

public class JsonData_GachaMain : JsonData { }
