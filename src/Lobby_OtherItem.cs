/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_OtherItem : Lobby_Basic<Lobby_OtherItem>
{
	public Lobby_OtherItem()
	{
	}
}
