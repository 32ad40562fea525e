/// <summary>
/// Generic base for purchase states that overrides OnBackButton with an empty body, so derived
/// states ignore the back button.
/// </summary>
public class LLState_PurchaseChild<T> : LLState_Base<T> where T : LocationEntityBase<T> {
	public LLState_PurchaseChild() {
	}

	public override void OnBackButton() {
	}
}
