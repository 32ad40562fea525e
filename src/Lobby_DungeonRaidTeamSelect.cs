/*
 * Lobby screen that relies entirely on Lobby_Basic for its behaviour.
 */
using UnityEngine;

public class Lobby_DungeonRaidTeamSelect : Lobby_Basic<Lobby_DungeonRaidTeamSelect>
{
	public Lobby_DungeonRaidTeamSelect()
	{
	}
}
