/*
 * Lobby screen whose only override, setMessageTable, does nothing.
 */
using UnityEngine;

public class Lobby_DungeonRemuneration : Lobby_Basic<Lobby_DungeonRemuneration>
{
	public Lobby_DungeonRemuneration()
	{
	}

	public override void setMessageTable()
	{
	}
}
