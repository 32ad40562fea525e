using System;
using UnityEngine;

/// <summary>
/// Events of the shop tab: the item shop, the exchange and the stone purchase.
/// </summary>
class APEvent_Lobby_Shop : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Paid stones that one stamina recovery costs when no recovery item is held.
	/// </summary>
	public const int RecoveryEnergyCost = 1;

	private void Event_Select_Item()
	{
		changeState(typeof(LLState_Lobby_ShopItem));
	}

	private void Event_Select_Exchange()
	{
		changeState(typeof(LLState_Lobby_ShopExchange));
	}

	private void Event_Select_Purchase()
	{
		changeState(typeof(LLState_Purchase));
	}
}
