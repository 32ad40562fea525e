/*
 * Holds back and change-state helpers shared by purchase screens; each acts only when the Purchase
 * entity's current state is an LLState_Purchase and otherwise does nothing.
 */
using System;
using UnityEngine;

public class APEvent_PurchaseBase : AttachPrefabEvent_Base
{
	protected void backState()
	{
		var state = LocationEntityBase<Purchase>.getInstance().state as LLState_Purchase;
		if (state != null) {
			state.Back();
		}
	}

	protected void changeState( Type next_state )
	{
		var state = LocationEntityBase<Purchase>.getInstance().state as LLState_Purchase;
		if (state != null) {
			state.changeState(next_state);
		}
	}
}
