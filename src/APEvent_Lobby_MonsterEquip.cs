using System;
using UnityEngine;

/// <summary>
/// Events of the equipment box: to the sale or strengthening screens, and back to the monster menu.
/// </summary>
class APEvent_Lobby_MonsterEquip : APEvent_Lobby_ChildBase
{
	protected override Type backState()
	{
		return typeof(LLState_Lobby_Monster);
	}

	private void Event_Select_Sale()
	{
		changeState(typeof(LLState_Lobby_MonsterSale));
	}

	private void Event_Select_Kyouka()
	{
		changeState(typeof(LLState_Lobby_MonsterKyouka));
	}
}
