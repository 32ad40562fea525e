/*
 * Closes the event login bonus screen once the bonus is finished; it then moves to the login
 * notice and gives it an action that sets the lobby as the next state.
 */
using System;
using UnityEngine;

public class APEvent_EventLoginBonus : AttachPrefabEvent_Base
{
	public static void StaticEvent_Select_Close()
	{
		LocationEntityBase<EventLoginBonus>.getInstance ().GetComponentInChildren<APEvent_EventLoginBonus> ().Event_Select_Close ();
	}

	public void Event_Select_Close()
	{
		if (!SystemBase<LoginBonusController>.Instance.get_bonus_end) {
			return;
		}
		Action state_args = () => {
			BackGroundFrame.next_state = new LLState_Lobby(null);
		};
		BackGroundFrame.next_state = new LLState_LoginNotice (state_args);
	}
}
