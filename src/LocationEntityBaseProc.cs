/*
 * Runs a location through four stages as a coroutine. Each stage adds a handler that sets its
 * isEnd_ flag, polls a condition and yields once per failed check, then invokes that stage's
 * callback. The stages chain: each waits on the previous flag plus an outside signal. Those
 * signals are, in order, the pre-action finishing, isEnd_LoadConfigure, a positive
 * checkConfigReady result, and post-action plus progress completion.
 */
using UnityEngine;
using System;
using System.Collections;

public class LocationEntityBaseProc : ILocationEntity {
	public bool	isEnd_Precall;
	public bool	isEnd_Maincall;
	public bool	isEnd_Postcall;
	public bool	isEnd_Loaded;
	bool		isDebug = false;
	
	public System.Action OnPrecall = () => {};
	public System.Action OnMaincall = () => {};
	public System.Action OnPostcall = () => {};
	
	IEnumerator checkMethod(System.Func<bool> isFinish, System.Action callback) {
		while ( !isFinish() ) {
			yield return true;
		}
		callback();
	}
	
	public IEnumerator MakeingProcessor() {
		if ( isDebug ) {
			Debug.Log ("<color=#995500>. . . . . MakeingProcessor.1 @ {0}</color>", this);
		}
		
		// The flag handler is added after any handlers already attached, so it runs last when
		// OnPrecall is invoked.
		OnPrecall += () => { isEnd_Precall = true; };
		
		System.Func<bool> isFinish = () => {
			return AutoComponentPreActionFinished();
		};
		while ( !isFinish() ) {
			yield return true;
		}
		OnPrecall();
		if ( isDebug ) {
			Debug.Log ("<color=#995500>. . . . . MakeingProcessor.2 @ {0}</color>", this);
		}
		
		OnMaincall += () => { isEnd_Maincall = true; };
		isFinish = () => {
			return isEnd_Precall && isEnd_LoadConfigure;
		};
		while ( !isFinish() ) {
			yield return true;
		}
		OnMaincall();
		if ( isDebug ) {
			Debug.Log ("<color=#995500>. . . . . MakeingProcessor.3 @ {0}</color>", this);
		}
		
		OnPostcall += () => { isEnd_Postcall = true; };
		isFinish = () => {
			// checkConfigReady must return more than 0; a result of 0 or below keeps the loop
			// waiting.
			return isEnd_Maincall && LoaderAttatch.checkConfigReady(this) > 0;
		};
		while ( !isFinish() ) {
			yield return true;
		}
		OnPostcall();
		if ( isDebug ) {
			Debug.Log ("<color=#995500>. . . . . MakeingProcessor.4 @ {0}</color>", this);
		}
		
		OnLoaded += () => { isEnd_Loaded = true; };
		isFinish = () => {
			return isEnd_Postcall && isEnd_AutoComponentPostAction && isProgressFinish;
		};
		while ( !isFinish() ) {
			yield return true;
		}
		OnLoaded();
		if ( isDebug ) {
			Debug.Log ("<color=#995500>. . . . . MakeingProcessor.finish @ {0}</color>", this);
		}
	}
}
