/*
 * Handles the social page of the Other menu. Back returns to the Other state and the Twitter
 * button moves to the Twitter state. The review button first posts a social-review record, then
 * opens a URL read from the message table once the queue sees that post loaded.
 */
using System;
using UnityEngine;
using ModalKeyboard;

internal class APEvent_Lobby_OtherSocial : APEvent_Lobby_ChildBase
{
	protected override Type backState()
	{
		return typeof(LLState_Lobby_Other);
	}


	void Event_Move_ReviewPage()
	{
		// The URL is read here, before the post starts, so the queued action opens the text
		// captured at the moment of the press.
		var url = GetUrl_Android();
		Action action = () => {
			Application.OpenURL(url);
		};
		PostSocialReview(action);
	}


	string GetUrl_iPhone()
	{
		return Messages.get(LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherSocial.GetUrl_iPhone");
	}
	string GetUrl_Android()
	{
		return Messages.get(LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherSocial.GetUrl_Android");
	}
	string GetUrl_Common()
	{
		return Messages.get(LocationEntityBase<Lobby_Other>.getInstance().transform, "APEvent_Lobby_OtherSocial.GetUrl_Common");
	}
	

	void Event_Select_Twitter()
	{
		changeState (typeof(LLState_Lobby_OtherTwitter));
	}
	
	private void PostSocialReview( Action callback )
	{
		// SocialReview
		LoadJsons_SocialLinkage loader = base.gameObject.GetComponent<LoadJsons_SocialLinkage>();
		if (loader != null) {
			// A loader left from an earlier press is removed, so each press posts a fresh record
			// with a new timestamp.
			GameObject.Destroy(loader);
		}
		loader = base.gameObject.AddComponent<LoadJsons_SocialLinkage>();
		loader.social_type = 0;
		loader.create_date = LoadJsons_SocialLinkage.GetUnixTimeStamp(DateTime.UtcNow);
		
		QueboxCollection.createQueboxAndAddQue( "PostSocialReview", () => (loader.isLoaded()), () => {
			callback();

		});
	}
}
