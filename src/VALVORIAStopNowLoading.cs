/*
 * Turns off the loading state for the element's key, or "MainGame" when none is set, then destroys
 * the new prefab.
 */
using UnityEngine;

public class VALVORIAStopNowLoading : VALVORIADefault {
	public override void PostAction(){
		base.PostAction();
		LoadBase.isLoading(false, element.VALVORIAStopNowLoadingKey == null ? "MainGame" : element.VALVORIAStopNowLoadingKey);
		GameObject.Destroy(newpref);
	}
}
