/*
 * Lobby screen that takes all of its behaviour from Lobby_Basic.
 */
using UnityEngine;

public class Lobby_OtherInquiry : Lobby_Basic<Lobby_OtherInquiry>
{
	public Lobby_OtherInquiry()
	{
	}
}
