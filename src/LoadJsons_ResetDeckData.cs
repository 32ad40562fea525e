/*
 * Asks the server to empty one deck. On success, it clears the same deck in the data already
 * loaded by GetDeckDataAll, so that copy matches the server without a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Empties one deck.
/// </summary>
public class LoadJsons_ResetDeckData : ILoadJsonUserNlib<JsonData_ResetDeckData, JsonData>
{
	public Action onFinish;
	public int deck_id;

	public override string getMyApiName()
	{
		return ApiTarget.Name.ResetDeckData.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"deck_id", deck_id} };
	}

	public override void OnLoad()
	{
		if (isSucceeded) {
			// The deck held since GetDeckDataAll is emptied as the server's is.
			var all = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll();
			// The deck is found by deckId; when the list is not loaded or holds no such deck,
			// nothing is cleared locally.
			DeckData deck = all == null ? null : all.Values.FirstOrDefault(c => c.deckId == deck_id);
			if (deck != null) {
				// Array.Clear sets each slot to its default value and keeps the array lengths.
				Array.Clear(deck.deckData, 0, deck.deckData.Length);
				Array.Clear(deck.equip_deck_data, 0, deck.equip_deck_data.Length);
			}
		}
		// onFinish runs whether or not the call succeeded.
		if (onFinish != null) onFinish();
		base.OnLoad();
	}
}

public class JsonData_ResetDeckData : JsonData { }
