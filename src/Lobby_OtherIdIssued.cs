/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_OtherIdIssued : Lobby_Basic<Lobby_OtherIdIssued>
{
	public Lobby_OtherIdIssued()
	{
	}
}
