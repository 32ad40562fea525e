using UnityEngine;

/// <summary>
/// Lobby tab state: loaded as an additive state, shown or hidden as the lobby switches tabs.
/// </summary>
public class LLState_Lobby_ChildBase<T> : LLState_Base<T> where T : LocationEntityBase<T>
{
	public bool isActive;
	public System.Type parentState;

	public LLState_Lobby_ChildBase(bool startup_setactive = false)
	{
		isActive = startup_setactive;
	}

	bool isLoaded {
		get {
			var proc = location_hundler as LocationEntityBaseProc;
			return proc != null && proc.isEnd_Loaded;
		}
	}

	public override void Execute()
	{
		base.Execute();
		location_hundler.OnLoaded += applyActive;
	}

	void applyActive()
	{
		if (isActive) {
			base.callActive();
		} else {
			base.callNonActive();
		}
	}

	public override void callActive()
	{
		isActive = true;
		if (isLoaded) {
			applyActive();
		}
	}

	public override void callNonActive()
	{
		isActive = false;
		if (isLoaded) {
			applyActive();
		}
	}

	/// <summary>
	/// Back goes to the parent state when the state names one.
	/// </summary>
	public override void OnBackButton()
	{
		if (parentState != null) {
			APEvent_Lobby_ChildBase.changeState(parentState);
		}
	}
}
