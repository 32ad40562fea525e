/*
 * Lobby screen adding only an empty setMessageTable over Lobby_Basic.
 */
using UnityEngine;

public class Lobby_DungeonSubMenu : Lobby_Basic<Lobby_DungeonSubMenu>
{
	public Lobby_DungeonSubMenu()
	{
	}

	public override void setMessageTable()
	{
	}
}
