/*
 * Monster screen location adding nothing beyond the shared lobby base.
 */
using UnityEngine;
 
public class Lobby_Monster : Lobby_Basic<Lobby_Monster>
{
	
}
