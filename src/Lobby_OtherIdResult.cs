/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_OtherIdResult : Lobby_Basic<Lobby_OtherIdResult>
{
	public Lobby_OtherIdResult()
	{
	}
}
