/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_MonsterSale : Lobby_Basic<Lobby_MonsterSale>
{
	public Lobby_MonsterSale()
	{
	}
}
