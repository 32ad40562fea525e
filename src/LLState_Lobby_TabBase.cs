using System;
using System.Linq;

/// <summary>
/// A lobby tab whose screens (children) open over it, as LLState_Lobby opens its tabs.
/// </summary>
public abstract class LLState_Lobby_TabBase<T> : LLState_Lobby_ChildBase<T> where T : LocationEntityBase<T> {
	protected ILocationLoaderOnState[] children = new ILocationLoaderOnState[0];

	protected LLState_Lobby_TabBase(bool startup_setactive) : base(startup_setactive) {
	}

	public override ILocationLoaderOnState[] subStateArray() {
		return children;
	}

	public override void changeSubState(Type t) {
		foreach (var i in children) {
			bool inside = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(i.GetType()) != null;
			if (i.GetType() == t) {
				if (!inside) {
					BackGroundFrame.additive_state = i;
				}
				i.callActive();
			} else if (inside) {
				i.callNonActive();
			}
		}
	}
}
