using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class ILocationEntity : MonoBehaviour {

	#region -progress
	[SerializeField]
	public List<LocationProgressData> ProgressList = new List<LocationProgressData>(){progress_hundle_default};
	static LocationProgressData progress_hundle_default = new LocationProgressData();
	[Serializable]
	public class LocationProgressData {
		public GameObject target;
		public int hashcode = 1;
		public string uri = "no-name";
	}
	/// <summary>
	/// Reading this property changes state. It prunes entries whose target is destroyed or inactive
	/// and keeps the rest, along with the default entry until the post action removes it, so the
	/// result is true only when that has happened and no entry's target is still active in the
	/// hierarchy.
	/// </summary>
	public bool isProgressFinish {
		get {
			ProgressList = ProgressList.Where(c => 
					c == progress_hundle_default || (c.target && c.target.activeInHierarchy && c.ToString() != "null")
				).ToList ();
			return ProgressList.Count == 0;
		}
	}
	public void AddProgressList(GameObject target) {
		ProgressList.Add (new LocationProgressData(){
			target = target,
			uri = LoadUri.getUriName(target.transform),
			hashcode = target.GetHashCode ()
		});
	}
	/// <summary>
	/// Entries are matched by hash code, not by reference. Only the first match is removed.
	/// </summary>
	public void RemoveProgressList(object target) {
		for(int i=0;i<ProgressList.Count;i++) {
			LocationProgressData data = ProgressList.ElementAt (i);
			if(data.hashcode == target.GetHashCode ()) {
				ProgressList.RemoveAt (i);
				break;
			}
		}
	}
	#endregion
	public bool isEnd_AutoComponentPreAction;
	public virtual string AutoComponentName(){
		return null;
	}
	public virtual void AutoComponentPreAction () {
		isEnd_AutoComponentPreAction = true;
	}
	public bool isEnd_AutoComponentPostAction;
	public virtual void AutoComponentPostAction () {
		ProgressList.Remove (progress_hundle_default);
		isEnd_AutoComponentPostAction = true;
	}
	public virtual bool AutoComponentPreActionFinished () {
		return true;
	}
	public bool isEnd_LoadConfigure;
	public Action OnMissingConfig = ()=>{};
	public Action OnLoadedConfig = ()=>{};
	public Action OnLoaded = ()=>{};
	public virtual void repositionNow() {}
	
	#region -messagetable
	public virtual string MessageFilename() {
		return null;
	}
	#endregion

	#region -unit-task
	/// <summary>
	/// Returns false without scheduling anything when this object is inactive. Otherwise the
	/// callback runs on a later frame through the root frame's coroutine.
	/// </summary>
	public bool CheckProgressFinish(Action callback) {
		if(!gameObject.activeSelf) {
			return false;
		}
		BackGroundFrame.getInstance().StartCoroutine (_CheckProgressFinish(callback));
		return true;
	}
	IEnumerator _CheckProgressFinish(Action callback) {
		while(!isProgressFinish) {
			yield return true;
		}
		callback ();
	}
	#endregion
}
