/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_MonsterKyouka : Lobby_Basic<Lobby_MonsterKyouka>
{
	public Lobby_MonsterKyouka()
	{
	}
}
