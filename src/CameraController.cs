/*
 * Plays camera moves in order from a queue of entries, each made of a condition and an action.
 * Update checks only the first entry each frame, and runs and removes it once its condition holds.
 * Stack turns a telegram's named stack setting into queue entries: one per setting that has a
 * target index, then a finalize entry that runs the telegram's callback. An entry's condition
 * either matches a character state string or counts down a time. Cameras are stored by object
 * name, and when no camera is current the first enumerated key becomes current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mds;
using UnityEngine;
using System.Linq;
using LitJson;

public class CameraController : MonoBehaviour {
	private static CameraController instance;

	[Serializable]
	class MyQueue{
		public string index;
		public Func<bool>func;
		public Action act;
	}
	
	public CameraStack current_stacksetting;

	/// <summary>
	/// Add keys entries by object name, so adding a second camera with the same name makes
	/// Dictionary.Add throw.
	/// </summary>
	public Dictionary<object,ICameraEntity>entitys = new Dictionary<object, ICameraEntity>();
	public static Dictionary<string,CameraStack> CameraStacks = new Dictionary<string, CameraStack>();
	private object queuelistHundle = new object();

	[SerializeField]
	private List<MyQueue>QueueList = new List<MyQueue>();
	/// <summary>
	/// Carries the previous setting's move time into the next countdown, so a move waits for the
	/// one before it to finish. It is reset to zero on clear or addFirst.
	/// </summary>
	private static float last_camera_movetime = 0.0f;
	
	public static CameraController GetInstance(){
		return instance;
	}
	
	public static void ClearInstance() {
		instance = null;
	}
	
	private void Awake() {
		instance = this;
		CameraStacks.Clear();
	}
	
	public object current_camera {
		get;
		set;
	}
	
	
	private void Update(){

        lock (queuelistHundle)
        {
            if (QueueList.Count > 0)
            {
                MyQueue q = QueueList.ElementAt(0);
                // Only the head entry is tested, so a later entry whose condition is already true
                // still waits. Countdowns therefore only decrease while their entry is at the
                // head.
                if (q.func())
                {
                    q.act();

                    QueueList.Remove(q);
                }
            }
        }
	}
	
	private static CharacterCore getCore(CameraEntity_TargetTelegram targets){
		GameObject g = targets.List.First().Value;
		
		return ObjectCharacterTemp.GetTemp<CharacterCore>(g);
	}
	
	public static CameraStack getCameraSetting (string order) {
		if (CameraStacks.Count == 0) {
			// Settings are reloaded only when the cache is empty, so an order missing from a
			// filled cache returns null.
			CameraStacks = ISettingGetter<JsonData,CameraStack>.GetAll();
		}
		return CameraStacks.ContainsKey(order)?CameraStacks[order]: null;
	}
	
	private static CameraStack setCameraSettings (string order, CameraEntity_TargetTelegram targets) {
		CameraStack stack = getCameraSetting(order);
		// The cached stack object is shared, so a later telegram with the same order overwrites
		// these targets.
		stack.targets = targets;
		return stack;
	}

	public static ICameraEntity Get () {
		if (GetInstance ().current_camera == null) {
			foreach (var key in GetInstance ().entitys.Keys) {
				GetInstance().current_camera =key;
				break;
			}
		}
		return Get (GetInstance ().current_camera);
	}
	
	public static ICameraEntity Get (object key) {
		return GetInstance ().entitys.ContainsKey (key) ? GetInstance ().entitys [key] : null;
	}

	public static void Add (ICameraEntity c) {
		GetInstance ().entitys.Add (((UnityEngine.Object)c).name, c);
	}

	public static void Remove (ICameraEntity c) {
		GetInstance ().entitys.Remove (((UnityEngine.Object)c).name);
	}
	
	public static void QueClear () {

        lock (GetInstance().queuelistHundle)
        {
            Debug.Log("call QueClear");
            GetInstance().QueueList.Clear();
        }
	}
	
	public static void AddSomeQueStack(CameraEntity_TargetTelegram telegram){
		Stack (setCameraSettings (telegram.order,telegram));
	}
	
	private static void Stack(CameraStack settings){
		
		
		if(GetInstance ()!=null){
			GetInstance ().current_stacksetting = settings;
		}
		bool isClear = settings.targets.clear;
		bool addFirst = settings.targets.addFirst;
		CameraEntity_TargetTelegram targets = settings.targets;
		
		if(isClear || addFirst){
			last_camera_movetime = 0.0f;
		}
		
		
		Debug.Log(" ----------------- AddSomeQueStack  ----------------- \n{0},  List:{1}, clear:{2} , addFirst:{3}"
		          ,	settings.index,settings.targets.List[CameraEntity_TargetTelegram.tgt.p1],isClear,addFirst);

		// Builds one queue entry. A null callback means a camera move; a non-null callback means
		// the entry runs that callback instead.
		Action<CameraSetting,Action>x = (s,cb)=>{

			Func<bool> f = ()=>true;

			Action a = ()=>{
				if(cb!=null){
					Debug.Log( "* execute @ index:{0}",s.index);
					cb();
				}else{
					// Puts this telegram's targets back on the shared stack before resolving,
					// since a later telegram may have replaced them.
					settings.targets = targets;
					CameraEntity_TargetHolder t = s.getTargetObject(settings);
					Debug.Log( "* execute @ index:{0}, getTargetObject: {1}, camera_target: {2}, target: {3}, focus: {4} \nTime: {5}",s.index,t,s.camera_target,t.target,t.focus,Time.time.ToString());
					Get().Activate (t, s);
				}
			};
			
			if(!string.IsNullOrEmpty(s.camera_trigger)){
				// A state-triggered entry does not wait out the previous move time, but it sets
				// that time for the entry after it.
				last_camera_movetime =(float)s.camera_move_time;
				f = ()=>{
					CharacterCore c = getCore(targets);
					CharacterStateTelegram.State state = (c!=null)? c.m_character_state_telegram.state : CharacterStateTelegram.State.None;
					return state.ToString() == s.camera_trigger;
				};
			}else{
				
				// For example, a trigger time of 0.5 after a move time of 1.2 waits 1.7 seconds
				// once this entry reaches the head.
				float attime = (float)s.camera_trigger_time + last_camera_movetime;
				last_camera_movetime =(float)s.camera_move_time;
				f = ()=>{
					attime-= Time.deltaTime;
					return attime<0;
				};
				
			}

            lock (GetInstance().queuelistHundle)
            {
                MyQueue queue = new MyQueue
                {
                    index = s.index,
                    func = f,
                    act = a,
                };

                if (addFirst)
                {
                    // Each entry from the same telegram is inserted at the front, so these entries
                    // end up in reverse order with the finalize entry first.
                    GetInstance().QueueList.Insert(0, queue);
                }
                else
                {
                    GetInstance().QueueList.Add(queue);
                }
            }
		};
		
		
		// Clearing runs before any entries are added, so only this telegram's entries remain in
		// the queue.
		if(isClear){
			QueClear();
			Get ().Reset();
		}
		
		foreach(CameraSetting setting in settings.data){
			if(!string.IsNullOrEmpty(setting.target_index))
				x(setting,null);
		}
		
		// The finalize entry has no state trigger, so it takes the countdown path and waits the
		// last setting's move time.
		x(new CameraSetting(){index = string.Format("{0}.finalize",settings.index)}
		  ,settings.targets.callback);
	}
	
	public static void Blar(bool bl){
		// Each call with true adds another blur component. Any other call removes one component if
		// present.
		if(bl && DevelopPlayerSettings.instance.isRadialBlur){
			ECC_RadialBlur cc = ((Component)Get()).gameObject.AddComponent<ECC_RadialBlur>();
			cc.setting = DevelopPlayerSettings.instance.cameraBlurSetting;
		}else{
			ECC_RadialBlur cc = ((Component)Get()).gameObject.GetComponent<ECC_RadialBlur>();
			if(cc!=null)
				GameObject.Destroy(cc);
		}
	}

}
