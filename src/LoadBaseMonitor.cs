/*
 * Keeps one debug component on the BackGroundFrame object, added on first use, which copies
 * LoadBase's loading and masking state every frame and lists the callers currently marked as
 * loading. Set adds or removes a caller by its ToString text without duplicates, Reset replaces
 * the list with a single caller, and two context menu commands log LoadBase's tips table.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class LoadBaseMonitor : MonoBehaviour {

	static LoadBaseMonitor instance = null;

	[SerializeField]
	public List<string> loading_monitor = new List<string>();
	public string log = null;

	public bool isloading = false;
	public bool masking = false;

	void OnDestroy(){
		// Clearing the static lets getInstance add a fresh component once this one has been
		// destroyed.
		instance = null;
	}

	public static LoadBaseMonitor getInstance(){
		if (instance == null) {
			instance = BackGroundFrame.getInstance ().gameObject.AddComponent<LoadBaseMonitor> ();
		}
		return instance;
	}

	void Update(){
		isloading = LoadBase.isLoading ();
		masking = LoadBase.isMasking ();
	}

	public static void Reset(object call){
		LoadBaseMonitor.getInstance ().log = "ResetAndSetLoading:" + call.ToString ();
		LoadBaseMonitor.getInstance ().loading_monitor = new List<string>(){call.ToString ()};
	}

	public static void Set(bool bl , object call){
		if (bl) {
			if (!LoadBaseMonitor.getInstance ().loading_monitor.Contains (call.ToString ())) {
				LoadBaseMonitor.getInstance ().loading_monitor.Add (call.ToString ());
			}
		} else {
			LoadBaseMonitor.getInstance ().loading_monitor.Remove (call.ToString ());
		}

	}

	[ContextMenu("check_tips_loading")]
	void check_tips_loading(){
		Debug.Log ("tips ? \n{0}",string.Join("/ ",LoadBase._isLoading_totips.Select(c=>c.Value.call.ToString()).ToArray()));
	}

	[ContextMenu("check_tips_loading_keys")]
	void check_tips_loading_keys(){
		Debug.Log ("tips ? \n{0}",string.Join("/ ",LoadBase._isLoading_totips.Select(c=>c.Key.ToString()).ToArray()));
	}


}
