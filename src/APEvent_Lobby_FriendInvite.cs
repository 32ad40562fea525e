using System;
using UnityEngine;

/// <summary>
/// Events of the invite screen; a tweet of the invite opens the Twitter screen with the text ready.
/// </summary>
class APEvent_Lobby_FriendInvite : APEvent_Lobby_ChildBase
{
	protected override Type backState()
	{
		return typeof(LLState_Lobby_Friend);
	}

	public void Event_Tweet_process()
	{
		string UserID = ParameterUserProfile.OwnerProfile.userUidD12;
		string msg = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "FriendInvite.OnTwitterButton", UserID);
		if (LocationEntityBase<Lobby_Friend>.getInstance() != null) {
			LocationEntityBase<Lobby_Friend>.getInstance().twitter_message = msg;
		}
		changeState(typeof(LLState_Lobby_OtherTwitter));
		Destroy(this);
	}
}
