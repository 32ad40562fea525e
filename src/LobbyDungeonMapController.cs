/*
 * Exposes a static switch that shows or hides the Lobby_Dungeon location object, acting only once
 * this controller's SystemBase instance exists; two context-menu entries call it from the editor.
 */
using UnityEngine;

public class LobbyDungeonMapController : SystemBase<LobbyDungeonMapController> 
{
    [ContextMenu("SetVisibilty True")]
    void SetVisibiltyTrue()
    {
        SetVisibilty(true);
    }
    [ContextMenu("SetVisibilty false")]
    void SetVisibiltyfalse()
    {
        SetVisibilty(false);
    }
    public static void SetVisibilty(bool bl)
    {
        if (Instance != null)
        {
            LocationEntityBase<Lobby_Dungeon>.getInstance().gameObject.SetActive(bl);
        }
    }

}
