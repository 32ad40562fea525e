/// <summary>
/// Monster tab; each monster screen opens over its menu.
/// </summary>
public class LLState_Lobby_Monster : LLState_Lobby_TabBase<Lobby_Monster> {
	/// <summary>
	/// Passed to the child base, which applies it as shown or hidden once loaded.
	/// </summary>
	public LLState_Lobby_Monster(bool startup_setactive = false) : base(startup_setactive) {
		// All eight sub-screen states are built hidden, until callActive shows one.
		children = new ILocationLoaderOnState[] {
			new LLState_Lobby_MonsterHensei(false),
			new LLState_Lobby_MonsterKyouka(false),
			new LLState_Lobby_MonsterShinka(false),
			new LLState_Lobby_MonsterSale(false),
			new LLState_Lobby_MonsterCardBox(false),
			new LLState_Lobby_MonsterEquip(false),
			new LLState_Lobby_MonsterMaterial(false),
			new LLState_Lobby_MonsterZukan(false),
		};
	}
}
