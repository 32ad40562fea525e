/*
 * Sends the id of the deck to use in battle and calls onFinish when the load ends.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Makes deck_id the deck that goes to battle.
/// </summary>
public class LoadJsons_SetMainDeck : ILoadJsonUserNlib<JsonData_SetMainDeck, JsonData>
{
	public Action onFinish;
	public string deck_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetMainDeck.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"deck_id", deck_id} };
	}

	public override void OnLoad()
	{
		// onFinish runs on every load, with no check of success.
		if (onFinish != null) onFinish();
		base.OnLoad();
	}
}
