/*
 * Close button that tells the login notice's state to go inactive.
 */
using UnityEngine;

public class APEvent_LoginNotice : AttachPrefabEvent_Base
{
	void Event_Select_Close()
	{
		LocationEntityBase<LoginNotice>.getInstance ().state.callNonActive ();
	}
}
