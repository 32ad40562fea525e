/// <summary>
/// Lobby child state for Lobby_MonsterKyouka that sets startMenu on each activation and holds two
/// base id fields for other code to read or set.
/// </summary>
public class LLState_Lobby_MonsterKyouka : LLState_Lobby_ChildBase<Lobby_MonsterKyouka> {
	public LLState_Lobby_MonsterKyouka(bool startup_setactive = false) : base(startup_setactive) {
	}

	public override void callActive() {
		this.startMenu = true;
		base.callActive();
	}

	public bool startMenu;

	/// <summary>
	/// Neither id field is assigned in this class.
	/// </summary>
	public int base_userInventoryId;

	public int base_userEquipmentId;
}
