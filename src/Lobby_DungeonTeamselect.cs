/*
 * Lobby screen adding only an empty setMessageTable to Lobby_Basic.
 */
using UnityEngine;

public class Lobby_DungeonTeamselect : Lobby_Basic<Lobby_DungeonTeamselect>
{
	public Lobby_DungeonTeamselect()
	{
	}

	public override void setMessageTable()
	{
	}
}
