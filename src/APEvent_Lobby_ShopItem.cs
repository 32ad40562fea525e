/*
 * Lobby child page whose back action returns to the Shop state.
 */
using System;
using UnityEngine;

internal class APEvent_Lobby_ShopItem : APEvent_Lobby_ChildBase
{
	protected override Type backState()
	{
		return typeof(LLState_Lobby_Shop);
	}
}
