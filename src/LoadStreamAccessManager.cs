/*
 * Runs load requests one at a time from a shared queue of ILoadStreamUser objects, held by a
 * LoadStreamHundles component on the background frame's game object. AddInstance queues a user,
 * and when the queue goes from empty to one entry it replaces any manager component with a fresh
 * one whose coroutine drives the queue. Each frame the coroutine looks only at the head entry: it
 * starts it, or removes it once loaded, and clears the global loading flag when the queue empties.
 * When the loop ends the manager component destroys itself, and Clear removes both the manager and
 * the holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System;
using UnityObject = UnityEngine.Object;
using ResponseDataType;

[System.Serializable]
public class LoadStreamHundles : MonoBehaviour {

	[SerializeField]
	public List<ILoadStreamUser> hundle = new List<ILoadStreamUser>();
}


public class LoadStreamAccessManager : MonoBehaviour {

	private static LoadStreamHundles managerStatic;
	static GameObject managerPlace{get{return BackGroundFrame.getInstance().gameObject;}}
	const string loading = "LoadStreamAccessManager";
	/// <summary>
	/// The holder is created on first access, so any static call here may add a component to the
	/// background frame object.
	/// </summary>
	static List<ILoadStreamUser> hundle{
		get{
			if(managerStatic == null){
				managerStatic = managerPlace.AddComponent<LoadStreamHundles>();
			}
			return managerStatic.hundle;
		}
	}
	public static bool isLoading(){
		return hundle.Count > 0;
	}
	public static void Clear(){
		if(managerPlace != null) {
			Debug.Log("<color=#fff000>call ..LoadStreamAccessManager.hundle.Clear</color>");
			var d = managerPlace.GetComponent<LoadStreamAccessManager>();
			if(d!=null)UnityObject.Destroy(d);
			UnityObject.Destroy(managerStatic);
			managerStatic = null;
		}
	}

	/// <summary>
	/// Fast-load users are inserted before the first non-fast one that has not started, keeping fast requests ahead in
	/// arrival order while the rest stay FIFO.
	/// </summary>
	public static void AddInstance(ILoadStreamUser h){
		LoadBase.isLoading(true, loading);
		lock (hundle) {
			if(h.isFastLoad()){
				// This stays at the end when every queued entry is fast-load or already started;
				// for [fast, started slow, unstarted slow] it becomes 2.
				var add_to = hundle.Count;
				if(hundle.Count > 0){
					for(int i = 0; i < hundle.Count; i++){
						if(!hundle[i].isFastLoad() && !hundle[i].isStarted()){
							add_to = i;
							break;
						}
					}
				}
				hundle.Insert(add_to, h);
			}else{
				hundle.Add (h);
			}
			// Only the first entry starts a coroutine, and later additions are picked up by the
			// loop that is already running.
			if(hundle.Count == 1){
				var d = managerPlace.GetComponent<LoadStreamAccessManager>();
				if(d!=null)UnityObject.Destroy(d);
				d = managerPlace.AddComponent<LoadStreamAccessManager>();
				d.StartCoroutine(d.ApiSingleAccessCoroutine());
			}
		}
	}

	public static bool develop = false;
	public string AccessMonitor;
	public string AccessLog;
	public string error;

	IEnumerator ApiSingleAccessCoroutine(){

		//for IOS compatibillity
		var loop = new TryLoop()
			.setMethod(()=>{
				return hundle.Count > 0;
			});
		while(loop.Next()){
			if(develop){
				AccessMonitor = string.Format("access ...loop: {0}, hundle.count: {1}", loop.count, hundle.Count);
			}
			// Null entries are dropped before the head is read.
			for(int i = 0;i < hundle.Count;i++){
				if(hundle.ElementAt(i) == null){
					hundle.RemoveAt(i);
				}
			}
			if(hundle == null){
				break;
			}else if(hundle.Count == 0){
				LoadBase.isLoading(false, loading);
				break;
			}
			var h = hundle.First ();
			if(h != null){
				if(develop){
					AccessLog = string.Format("...check at {0}, h.isStarted()?{1}, h.isLoaded()?{2}", h.GetType(), h.isStarted(), h.isLoaded() );
				}
				if(develop){
					error = (string)h.error;
				}
				// A head that is started but not yet loaded stays in place, which holds back every
				// entry behind it.
				if(!h.isStarted()){
					if(develop){
					AccessLog = string.Format("Load at {0}", h.GetType());
					}
					h.Load();
				}else if(h.isLoaded()){
					if(develop){
						AccessLog = string.Format("Remove at {0}", h.GetType());
					}
					hundle.Remove (h);
					if(hundle.Count == 0){
						LoadBase.isLoading(false, loading);
					}
				}
			}
			// Each pass waits one frame.
			yield return true;
		}
		if(develop){
			AccessLog = string.Format("finish");
		}
		UnityObject.Destroy(this);
	}

}
