/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_OtherNameModify : Lobby_Basic<Lobby_OtherNameModify>
{
	public Lobby_OtherNameModify()
	{
	}
}
