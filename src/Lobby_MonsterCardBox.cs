/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_MonsterCardBox : Lobby_Basic<Lobby_MonsterCardBox>
{
	public Lobby_MonsterCardBox()
	{
	}
}
