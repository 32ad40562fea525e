/*
 * Lobby screen whose ToXml_SetCamera publishes its gameObject as APEvent_Lobby_DungeonSubMenu's
 * static root camera.
 */
using UnityEngine;

public class Lobby_DungeonSubMenuRoot : Lobby_Basic<Lobby_DungeonSubMenu>
{
	public Lobby_DungeonSubMenuRoot()
	{
	}

	public override void setMessageTable()
	{
	}

	public void ToXml_SetCamera()
	{
		APEvent_Lobby_DungeonSubMenu.mRootCamera = gameObject;
	}
}
