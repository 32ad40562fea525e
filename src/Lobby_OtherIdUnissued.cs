/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_OtherIdUnissued : Lobby_Basic<Lobby_OtherIdUnissued>
{
	public Lobby_OtherIdUnissued()
	{
	}
}
