/*
 * Drives the Twitter page of the Other menu. The same script sits on an auth button and a tweet
 * button, which share the static fields. Start creates one TwitterCaller and loads the saved token
 * into it on first use. Auth shows the PIN controls, approval sends a non-empty PIN, and tweet
 * confirms in a dialog before posting. The static helpers keep relay state, token and tweet count
 * in the save game.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ModalKeyboard;

internal class APEvent_Lobby_OtherTwitter : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// These are static, so both button instances share them; m_pin is set only by the auth
	/// button's Start and m_twit only by the tweet button's.
	/// </summary>
	private static UILabel m_pin;
	private static UILabel m_twit;
	private static TwitterCaller m_TwitterCaller;
	private static Savedata_OtherTwitter twitter;
	private static SaveGame savetwitter;
	/// <summary>
	/// Per instance, and filled only on the auth button with the PIN objects that ChangeEnable
	/// toggles.
	/// </summary>
	private Dictionary<string, GameObject> m_objects = new Dictionary<string, GameObject>();
	private static bool f;

	void Start ()
	{
		if (m_TwitterCaller == null) {
			m_TwitterCaller = transform.parent.transform.parent.gameObject.AddComponent<TwitterCaller>();
		}
		// The save is read on the first Start only, so twitter stays null until some instance has
		// started; SaveTwitter_Save and TweetCountup dereference it.
		if (savetwitter == null) {
			savetwitter = LocationDefault<BackGroundFrame>.getSaveInstance();
			m_TwitterCaller.SetResponse (SaveTwitter_Load ());
		}
		
		if (this.name.Equals("btn_auth")) {
			m_pin = this.gameObject.transform.parent.FindChild ("field_pin").GetComponentInChildren<UILabel>();
			m_objects.Add("btn_approval", this.transform.parent.FindChild("btn_approval").gameObject);
			m_objects.Add("field_pin", this.transform.parent.FindChild("field_pin").gameObject);
			m_objects.Add("Label_pin_string", this.transform.parent.FindChild("Label_pin_string").gameObject);
			// Once a token has been saved, the PIN controls start hidden.
			if (twitter.twitter_relay) {
				ChangeEnable(false);
			}
		} else if (this.name.Equals("btn_twitter")) {
			m_twit = this.gameObject.transform.parent.FindChild ("field_twitter").GetComponentInChildren<UILabel>();
			// A message left by the friend screen is copied into the input once, then cleared so
			// it is not applied again.
			if (LocationEntityBase<Lobby_Friend>.getInstance() != null && LocationEntityBase<Lobby_Friend>.getInstance().twitter_message != null) {
				this.gameObject.transform.parent.FindChild ("field_twitter").GetComponentInChildren<UIInput>().value = LocationEntityBase<Lobby_Friend>.getInstance().twitter_message;
				LocationEntityBase<Lobby_Friend>.getInstance().twitter_message = null;
			}
		}
	}

	private void ChangeEnable( bool enable ) {
		foreach (GameObject o in m_objects.Values) {
			o.SetActive(enable);
		}
	}

	protected override Type backState()
	{
		return typeof(LLState_Lobby_Other);
	}

	void Event_Select_Social()
	{
		changeState (typeof(LLState_Lobby_OtherSocial));
	}

	void Event_Select_Auth()
	{
		m_TwitterCaller.Auth();
		ChangeEnable( true );
	}

	void Event_Select_Approval()
	{
		string pin = m_pin.text;
		if ( pin != null && pin != string.Empty ) {
			m_TwitterCaller.Approval( m_pin );
		}
	}

	void Event_Select_Tweet()
	{
		string text = m_twit.text;
		if ( text != null && text != string.Empty ) {
			// The comma-split message: index 0 goes to the dialog along with the typed text, index
			// 1 labels OK and index 2 labels cancel.
			var tweet_messages = Messages.get (LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherTwitter.Event_Select_Tweet").Split(',');


			Dictionary<DialogController.selector, DialogController.Customize> panel_button = new Dictionary<DialogController.selector, DialogController.Customize> ();
			panel_button.Add(
				DialogController.selector.ok,
				new DialogController.Customize{
					text = tweet_messages[1],
					action = () => {
						DialogController.setActive(false);
						m_TwitterCaller.Tweet( m_twit );
					}
				}
			);
			
			panel_button.Add(
				DialogController.selector.cancel,
				new DialogController.Customize{
					text = tweet_messages[2],
					action = () => {
						DialogController.setActive(false);
					}
				}
			);
			DialogController.setActive(tweet_messages[0],text, panel_button);
		}
	}

	public static void SaveTwitter_Save( AccessTokenResponse response )
	{
		twitter.twitter_relay = true;
		twitter.response = response;
		savetwitter.Store<Savedata_OtherTwitter>(twitter);
	}

	public static AccessTokenResponse SaveTwitter_Load()
	{
		twitter = savetwitter.Read<Savedata_OtherTwitter>();
		// With nothing saved, a new record with relay off and count zero is used, so the returned
		// token is null.
		if( twitter == null ) {
			Savedata_OtherTwitter t = new Savedata_OtherTwitter();
			t.twitter_relay = false;
			t.tweet_count = 0;
			twitter = t;
		}
		return twitter.response;
	}

	public static void TweetCountup()
	{
		// Only the in-memory record changes; the count reaches storage on the next
		// SaveTwitter_Save.
		twitter.tweet_count++;
	}

}


public class Savedata_OtherTwitter : ISavedata
{
	public AccessTokenResponse response{ get; set; }
	public bool twitter_relay{ get; set; }
	public int tweet_count{ get; set; }
}
