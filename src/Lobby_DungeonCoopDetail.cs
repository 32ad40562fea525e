/*
 * Lobby screen with no behaviour of its own beyond Lobby_Basic.
 */
using UnityEngine;

public class Lobby_DungeonCoopDetail : Lobby_Basic<Lobby_DungeonCoopDetail>
{
	public Lobby_DungeonCoopDetail()
	{
	}

	public override void setMessageTable()
	{
		
	}
}
