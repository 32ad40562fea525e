/*
 * Back from purchase history returns to product selection, then removes the history state from the
 * background frame if it is still attached.
 */
using UnityEngine;

public class APEvent_PurchaseHistory : APEvent_PurchaseBase
{
	protected virtual void Event_Select_Back()
	{
		changeState(typeof(LLState_PurchaseSelectProduct));

		ILocationLoaderOnState state = LocationEntityBase<BackGroundFrame> .getInstance ().getAdditionStateInstance (typeof(LLState_PurchaseHistory));
		if (state != null) {
			LocationEntityBase<BackGroundFrame>.RemoveLocation (state);
		}
	}
}
