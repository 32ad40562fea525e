/*
 * A CardUpWindow that registers itself with an ancestor through SetCardUpWindow and starts hidden.
 */
using UnityEngine;

public class GachaCardUpWindow : CardUpWindow {
	protected override void awakeControll() {
		base.awakeControll ();
		SendMessageUpwards("SetCardUpWindow",this);
		SetView (false);
	}
}
