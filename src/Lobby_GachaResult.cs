/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_GachaResult : Lobby_Basic<Lobby_GachaResult>
{
	public Lobby_GachaResult()
	{
	}
}
