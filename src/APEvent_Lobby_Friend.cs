using _SocialManager;
using RedBlackServer;
using UnityEngine;

/// <summary>
/// Event用クラス
/// </summary>
class APEvent_Lobby_Friend : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// フレンドリストへ
	/// </summary>
	private void Event_Select_List()
	{
		// Each handler only switches the lobby state; the friend screens hold no data here.
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_FriendList) );
	}


	/// <summary>
	/// フレンド通知へ
	/// </summary>
	private void Event_Select_Notice()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_FriendNotice));
	}


	/// <summary>
	/// フレンド検索へ
	/// </summary>
	private void Event_Select_Search()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_FriendSearch));
	}


	/// <summary>
	/// フレンド招待へ
	/// </summary>
	private void Event_Select_Invite()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_FriendInvite));
	}


	/// <summary>
	/// 戻る
	/// </summary>
	private void Event_Select_Back()
	{
		// Back leads to the Other lobby state, not to a previous screen.
		APEvent_Lobby_ChildBase.changeState( typeof(LLState_Lobby_Other) );
	}
}
