/// <summary>
/// Purchase state for PurchaseConfirmAge that inherits the ignored back button and adds nothing
/// else.
/// </summary>
public class LLState_PurchaseConfirmAge : LLState_PurchaseChild<PurchaseConfirmAge> {
	public LLState_PurchaseConfirmAge() {
	}
}
