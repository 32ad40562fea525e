/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_FriendInvite : Lobby_Basic<Lobby_FriendInvite>
{
	public Lobby_FriendInvite()
	{
	}
}
