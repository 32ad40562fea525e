using System.Linq;

public class LLState_Lobby_Gasha : LLState_Lobby_ChildBase<Lobby_Gasha> {
	public LLState_Lobby_Gasha(bool startup_setactive = false) : base(startup_setactive) {
	}

	/// <summary>
	/// The menu restarts on every activation.
	/// </summary>
	public override void callActive() {
		this.startMenu = true;
		base.callActive();
	}

	public bool startMenu;

	ILocationLoaderOnState[] children = { new LLState_Lobby_GachaResult(null) };

	/// <summary>
	/// The result screen opens over the gacha.
	/// </summary>
	public override ILocationLoaderOnState[] subStateArray() {
		return children;
	}

	/// <summary>
	/// The result state is the one that APEvent_Lobby_Gasha added with the draw, just before its
	/// change to it (so it may still wait in the list of states to add).
	/// </summary>
	public override void changeSubState(System.Type t) {
		var result = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(typeof(LLState_Lobby_GachaResult))
			?? BackGroundFrame.additive_state_list.LastOrDefault(c => c is LLState_Lobby_GachaResult);
		if (result == null) {
			return;
		}
		if (t == typeof(LLState_Lobby_GachaResult)) {
			result.callActive();
		} else {
			result.callNonActive();
		}
	}
}
