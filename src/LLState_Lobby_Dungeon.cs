using System.Linq;

/// <summary>
/// Dungeon tab state: opens its dungeon panels one at a time and remembers the current and the
/// previous one.
/// </summary>
public class LLState_Lobby_Dungeon : LLState_Lobby_TabBase<Lobby_Dungeon> {

	public System.Type currentLobbyState;
	public System.Type OldCurrentLobbyState;

	public LLState_Lobby_Dungeon(bool startup_setactive = false) : base(startup_setactive) {
		children = new ILocationLoaderOnState[] {
			new LLState_Lobby_DungeonMenu (),
			new LLState_Lobby_DungeonSubMenu (),
			new LLState_Lobby_DungeonAreaSelectPopup (),
			new LLState_Lobby_DungeonTeamselect (),
			new LLState_Lobby_DungeonCoop (),
			new LLState_Lobby_DungeonCoopDetail (),
			new LLState_Lobby_DungeonRemuneration (),
			new LLState_Lobby_DungeonDaily (),
			new LLState_Lobby_DungeonKourin (),
			new LLState_Lobby_DungeonRaidTop (),
			new LLState_Lobby_DungeonRaidTeamSelect (),
			new LLState_Lobby_DungeonRaidHistory (),
			new LLState_Lobby_DungeonRaidRanking (),
		};
	}

	/// <summary>
	/// A panel type becomes the current one; the dungeon type itself (back to the map) clears it.
	/// </summary>
	public override void changeSubState(System.Type t) {
		bool ispanel = children.Any (c => c.GetType () == t);
		if (ispanel || t == typeof(LLState_Lobby_Dungeon)) {
			OldCurrentLobbyState = currentLobbyState;
			currentLobbyState = ispanel ? t : null;
		}
		base.changeSubState (t);
	}
}
