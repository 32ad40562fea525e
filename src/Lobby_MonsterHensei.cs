/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_MonsterHensei : Lobby_Basic<Lobby_MonsterHensei>
{
	public Lobby_MonsterHensei()
	{
	}
}
