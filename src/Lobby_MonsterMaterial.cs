/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_MonsterMaterial : Lobby_Basic<Lobby_MonsterMaterial>
{
	public Lobby_MonsterMaterial()
	{
	}
}
