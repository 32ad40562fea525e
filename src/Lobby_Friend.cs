/*
 * Friend screen location; setMessageTable is overridden to do nothing.
 */
using UnityEngine;

public class Lobby_Friend : Lobby_Basic<Lobby_Friend>
{
	
	public string twitter_message = null;

	public override void setMessageTable ()
	{
	}
}
