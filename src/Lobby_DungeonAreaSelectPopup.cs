/*
 * Lobby screen that repositions its layout each time its OnLoaded event fires.
 */
using UnityEngine;

public class Lobby_DungeonAreaSelectPopup : Lobby_Basic<Lobby_DungeonAreaSelectPopup>
{
	public Lobby_DungeonAreaSelectPopup()
	{
	}

	public override void setMessageTable()
	{
	}

	public override void AutoComponentPostAction ()
	{
		base.AutoComponentPostAction ();

		this.OnLoaded += () => {
			repositionNow ();
		};
	}
}
