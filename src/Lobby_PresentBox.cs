/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_PresentBox : Lobby_Basic<Lobby_PresentBox>
{
	public Lobby_PresentBox()
	{
	}
}
