/// <summary>
/// Purchase state for PurchaseSelectProduct that inherits the ignored back button and adds nothing
/// else.
/// </summary>
public class LLState_PurchaseSelectProduct : LLState_PurchaseChild<PurchaseSelectProduct> {
	public LLState_PurchaseSelectProduct() {
	}
}
