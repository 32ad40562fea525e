/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_FriendNotice : Lobby_Basic<Lobby_FriendNotice>
{
	public Lobby_FriendNotice()
	{
	}
}
