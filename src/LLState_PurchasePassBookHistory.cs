/// <summary>
/// Pass book history purchase screen; back button presses have no effect.
/// </summary>
public class LLState_PurchasePassBookHistory : LLState_PurchaseChild<PurchasePassBookHistory> {
	public LLState_PurchasePassBookHistory() {
	}
}
