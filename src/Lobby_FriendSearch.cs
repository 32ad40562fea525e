/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_FriendSearch : Lobby_Basic<Lobby_FriendSearch>
{
	public Lobby_FriendSearch()
	{
	}
}
