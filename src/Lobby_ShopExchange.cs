/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_ShopExchange : Lobby_Basic<Lobby_ShopExchange>
{
	public Lobby_ShopExchange()
	{
	}
}
