/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_MonsterEquip : Lobby_Basic<Lobby_MonsterEquip>
{
	public Lobby_MonsterEquip()
	{
	}
}
