/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_OtherFaq : Lobby_Basic<Lobby_OtherFaq>
{
	public Lobby_OtherFaq()
	{
	}
}
