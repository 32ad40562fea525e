/*
 * Shows or hides this controller's object, doing nothing until its instance exists.
 */
using UnityEngine;


public class LobbyFooterController : SystemBase<LobbyFooterController>
{
    public static void SetVisibilty(bool bl)
    {
        if (Instance != null)
            Instance.gameObject.SetActive(bl);
    }

}
