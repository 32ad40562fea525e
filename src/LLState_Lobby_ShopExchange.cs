/// <summary>
/// Lobby child state for Lobby_ShopExchange that always passes false for startup_setactive to the
/// base.
/// </summary>
public class LLState_Lobby_ShopExchange : LLState_Lobby_ChildBase<Lobby_ShopExchange> {
	public LLState_Lobby_ShopExchange() : base(false) {
	}
}
