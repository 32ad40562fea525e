/*
 * Closes the login bonus screen once the bonus is finished and moves on to the event login bonus
 * state; before that, close does nothing.
 */
using UnityEngine;

public class APEvent_LoginBonus : AttachPrefabEvent_Base
{
	public static void StaticEvent_Select_Close()
	{
		LocationEntityBase<LoginBonus>.getInstance ().GetComponentInChildren<APEvent_LoginBonus> ().Event_Select_Close ();
	}

	public void Event_Select_Close()
	{
		if (!SystemBase<LoginBonusController>.Instance.get_bonus_end) {
			return;
		}
		BackGroundFrame.next_state = new LLState_EventLoginBonus ();
	}
}
