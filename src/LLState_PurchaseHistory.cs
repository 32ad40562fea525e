/// <summary>
/// Purchase state for PurchaseHistory that inherits the ignored back button and adds nothing else.
/// </summary>
public class LLState_PurchaseHistory : LLState_PurchaseChild<PurchaseHistory> {
	public LLState_PurchaseHistory() {
	}
}
