/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_ShopItem : Lobby_Basic<Lobby_ShopItem>
{
	public Lobby_ShopItem()
	{
	}
}
