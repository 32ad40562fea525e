/*
 * Turns a NonControlStateTelegram's state into label text for the player's state gauge.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAutoStateGauge : IParam
{
	public NonControlStateTelegram telegram;

	private Dictionary<NonControlStateTelegram.State, string> messages;

	public PlayerAutoStateGauge()
	{
		Dictionary<NonControlStateTelegram.State, string> dictionary = new Dictionary<NonControlStateTelegram.State, string>();
		dictionary.Add(NonControlStateTelegram.State.None, string.Empty);
		dictionary.Add(NonControlStateTelegram.State.Wait, string.Empty);
		dictionary.Add(NonControlStateTelegram.State.Contact, "Contact");
		dictionary.Add(NonControlStateTelegram.State.Attack, "攻撃した！");
		dictionary.Add(NonControlStateTelegram.State.Damage, "ダメージ！,");
		this.messages = dictionary;
	}

	/// <summary>
	/// Throws KeyNotFoundException for any state without an entry in messages. None and Wait show
	/// an empty label.
	/// </summary>
	public override void ViewLabel()
	{
		if (this.viewlabel != null)
		{
			this.viewlabel.text = this.messages[this.telegram.state];
		}
	}
}
