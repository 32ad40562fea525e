/// <summary>
/// Shop tab; the item and exchange shops and the purchase screens open over it.
/// </summary>
public class LLState_Lobby_Shop : LLState_Lobby_TabBase<Lobby_Shop> {
	public LLState_Lobby_Shop(bool startup_setactive = false) : base(startup_setactive) {
		children = new ILocationLoaderOnState[] {
			new LLState_Lobby_ShopItem(),
			new LLState_Lobby_ShopExchange(),
			new LLState_Purchase(false),
		};
	}
}
