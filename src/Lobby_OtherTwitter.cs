/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_OtherTwitter : Lobby_Basic<Lobby_OtherTwitter>
{
	public Lobby_OtherTwitter()
	{
	}
}
