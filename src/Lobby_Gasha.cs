/*
 * Gasha screen location that stores only the current page.
 */
using UnityEngine;
 
public class Lobby_Gasha : Lobby_Basic<Lobby_Gasha>
{
	public int nowPage;
}
