/// <summary>
/// Lobby child state for Lobby_ShopItem that always passes false for startup_setactive to the base.
/// </summary>
public class LLState_Lobby_ShopItem : LLState_Lobby_ChildBase<Lobby_ShopItem> {
	public LLState_Lobby_ShopItem() : base(false) {
	}
}
