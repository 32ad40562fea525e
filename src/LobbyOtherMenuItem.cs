using UnityEngine;

/// <summary>
/// One entry of the other tab's menu, listed by Lobby_Other.
/// </summary>
public class LobbyOtherMenuItem : MonoBehaviour
{
}
