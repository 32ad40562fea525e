/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_MonsterShinka : Lobby_Basic<Lobby_MonsterShinka>
{
	public Lobby_MonsterShinka()
	{
	}
}
