/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_OtherSocial : Lobby_Basic<Lobby_OtherSocial>
{
	public Lobby_OtherSocial()
	{
	}
}
