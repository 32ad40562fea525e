public class LLState_Lobby_MonsterSale : LLState_Lobby_ChildBase<Lobby_MonsterSale> {
	public LLState_Lobby_MonsterSale(bool startup_setactive = false) : base(startup_setactive) {
	}

	/// <summary>
	/// The menu restarts on every activation; the ids preselect a card or an equipment once.
	/// </summary>
	public override void callActive() {
		this.startMenu = true;
		base.callActive();
	}

	public bool startMenu;

	public int sale_userInventoryId;

	public int sale_userEquipmentId;
}
