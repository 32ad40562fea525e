/*
 * Back from the law page returns to product selection, then removes the law state from the
 * background frame if it is still attached.
 */
using UnityEngine;

public class APEvent_PurchaseLaw : APEvent_PurchaseBase
{
	protected virtual void Event_Select_Back()
	{
		changeState(typeof(LLState_PurchaseSelectProduct));

		ILocationLoaderOnState state = LocationEntityBase<BackGroundFrame> .getInstance ().getAdditionStateInstance (typeof(LLState_PurchaseLaw));
		if (state != null) {
			LocationEntityBase<BackGroundFrame>.RemoveLocation (state);
		}
	}
}
