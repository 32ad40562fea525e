/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_OtherHint : Lobby_Basic<Lobby_OtherHint>
{
	public Lobby_OtherHint()
	{
	}
}
