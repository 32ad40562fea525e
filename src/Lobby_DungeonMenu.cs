/*
 * Lobby screen whose only override, setMessageTable, is empty.
 */
using UnityEngine;

public class Lobby_DungeonMenu : Lobby_Basic<Lobby_DungeonMenu>
{
	public Lobby_DungeonMenu()
	{
	}

	public override void setMessageTable()
	{
	}
}
