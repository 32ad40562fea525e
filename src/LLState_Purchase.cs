using System;
using System.Linq;

/// <summary>
/// Purchase screens over the shop: the age check first (unless a birthday is saved), then the
/// product list, from which the law, history and pass book screens open.
/// </summary>
public class LLState_Purchase : LLState_Lobby_ChildBase<Purchase> {
	static readonly Type[] children = new Type[] {
		typeof(LLState_PurchaseConfirmAge),
		typeof(LLState_PurchaseSelectProduct),
		typeof(LLState_PurchaseLaw),
		typeof(LLState_PurchaseHistory),
		typeof(LLState_PurchasePassBookHistory),
	};

	Type current;

	public LLState_Purchase(bool startup_setactive = false) : base(startup_setactive) {
	}

	public override void callActive() {
		base.callActive();
		QueboxCollection.createQueboxAndAddQue(GetHashCode() + ".LLState_Purchase", () => {
			return LocationEntityBase<Purchase>.getInstance() != null;
		}, () => {
			var save = LocationDefault<BackGroundFrame>.getSaveInstance().Read<Savedata_OtherSettings>();
			if (save != null && save.isSaveBirthday) {
				LocationEntityBase<Purchase>.getInstance().SetAge(AgeInputController.GetAge());
				changeState(typeof(LLState_PurchaseSelectProduct));
			} else {
				changeState(typeof(LLState_PurchaseConfirmAge));
			}
		});
	}

	public override void callNonActive() {
		foreach (var t in children) {
			var s = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(t);
			if (s != null) {
				LocationEntityBase<BackGroundFrame>.RemoveLocation(s);
			}
		}
		current = null;
		base.callNonActive();
	}

	/// <summary>
	/// Shows the purchase screen t and hides the others; types that are not purchase screens are
	/// left to the lobby.
	/// </summary>
	public void changeState(Type t) {
		if (!children.Contains(t)) {
			return;
		}
		foreach (var i in children) {
			var s = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(i);
			if (i == t) {
				if (s == null) {
					BackGroundFrame.additive_state = (ILocationLoaderOnState)Activator.CreateInstance(i);
				} else {
					s.callActive();
				}
			} else if (s != null) {
				s.callNonActive();
			}
		}
		current = t;
	}

	/// <summary>
	/// From a screen opened over the product list, back to the list; otherwise back to the shop.
	/// </summary>
	public void Back() {
		if (current == typeof(LLState_PurchaseLaw) || current == typeof(LLState_PurchaseHistory) || current == typeof(LLState_PurchasePassBookHistory)) {
			changeState(typeof(LLState_PurchaseSelectProduct));
		} else {
			APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Shop));
		}
	}
}
