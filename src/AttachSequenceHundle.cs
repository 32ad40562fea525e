/*
 * Relays an animation-finished call, made by method name, to whatever actions are attached to
 * callback.
 */
using UnityEngine;


// アニメーションの完了を検知する

public class AttachSequenceHundle : MonoBehaviour {
	public System.Action callback;
	public AttachSequenceHundle() {
		// Starts as an empty delegate, so Invoke has something to call even when no action was
		// added.
		callback = () => {
		};
	}

	/// <summary>
	/// Must stay equal to the name of the method below, because callers pass this string instead of
	/// a delegate.
	/// </summary>
	public static readonly string callback_methodname = "setMovindFromAnime";
	
	public void setMovindFromAnime(){
		Debug.Log("call setMovindFromAnime");
		callback.Invoke();
	}
}
