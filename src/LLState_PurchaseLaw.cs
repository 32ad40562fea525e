/// <summary>
/// Purchase law notice screen; the back button is ignored as on every purchase screen.
/// </summary>
public class LLState_PurchaseLaw : LLState_PurchaseChild<PurchaseLaw> {
	public LLState_PurchaseLaw() {
	}
}
