/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_FriendList : Lobby_Basic<Lobby_FriendList>
{
	public Lobby_FriendList()
	{
	}
}
