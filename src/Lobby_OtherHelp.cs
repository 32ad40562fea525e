/*
 * Lobby screen with no members beyond its empty constructor.
 */
using UnityEngine;

public class Lobby_OtherHelp : Lobby_Basic<Lobby_OtherHelp>
{
	public Lobby_OtherHelp()
	{
	}
}
