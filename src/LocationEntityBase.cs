/*
 * Manages location singletons and their state changes. LoadLocation creates a GameObject with a
 * component of type T, registers it, and attaches config loading, auto-component creation and
 * progress removal to its Precall, Maincall and Postcall hooks before starting MakeingProcessor. A
 * main state change runs as a coroutine on the BackGroundFrame. It masks and fades the screen,
 * closes the previous state and all additive states, unloads asset bundles, runs the new state's
 * pre, main and post actions, waits for collection, then lifts the mask and the loading flag.
 * Additive states are executed as soon as they are added and are closed when removed or replaced.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// Each closed type T keeps its own static instance list, and getInstance returns the first
/// registered instance that is not destroyed.
/// </summary>
public abstract class LocationEntityBase<T> : LocationEntityBaseProc where T : class
{
	#region -content
	[NonSerialized]
	public ILocationLoaderOnState state;
	[NonSerialized]
	public ILocationLoaderOnState laststate;
	
	[NonSerialized]
	public ILanguage Messagetable;

	[SerializeField]
	List<string> additive_state_names = new List<string>();
	public List<ILocationLoaderOnState> additive_state_collect = new List<ILocationLoaderOnState>();

	[SerializeField]
	string current_state;
	[SerializeField]
	string next_state;
	[SerializeField]
	int _ChangeLocationCoroutinePlaystep;
	public PlayebleDebugLog Log {get{return PlayebleDebugLog.getInstance();}}
	#endregion

	protected LocationEntityBase () {
	}
	/// <summary>
	/// Each closed generic type T keeps its own list, because static fields are not shared across
	/// generic instantiations.
	/// </summary>
	protected static List<T> instances = new List<T>();

	static string getName {get{
		return typeof(T).ToString ();
		}}

	public bool isMessagetableReady() {
		return Messagetable != null && Messagetable.isLoaded ();
	}
	public override string MessageFilename () {
		return (Messagetable == null) ? null : Messagetable.filename;
	}

	#region -createLocation
	public static string methodname_LoadLocation = "LoadLocation";
	public static T LoadLocation(Action create_instance_callback) {
		return LoadLocation<LoadXmls_Prefabsetting>(create_instance_callback);
	}
	public static T LoadLocation<Tprefabsetting> (Action create_instance_callback) where Tprefabsetting : ILoadXmlUser {
		Debug.Log ("<b><color=#88008888>> LoadLocation　...{0}</color></b>", getName);

		// AddComponent(string) resolves the component by T's type name. The progress entry for the
		// location's own object keeps isProgressFinish false until the Postcall hook removes it.
		var location = new GameObject (getName).AddComponent (getName) as LocationEntityBaseProc;
		location.AddProgressList(location.gameObject);
		// The location is registered before AutoComponentPreAction runs, so getInstance already
		// finds it during the pre action.
		instances.Add (location as T);
		location.AutoComponentPreAction ();
		location.OnPrecall += () => {
			LoaderAttatch.LoadConfigure<Tprefabsetting> (location, () => {
				location.isEnd_LoadConfigure = true;			
			});
		};
		location.OnMaincall += () => {
			location.AutoComponentPostAction ();
			LoaderAttatch.CreateAutoComponentObject (location.gameObject);
			if(create_instance_callback != null) {
				create_instance_callback();
			}
		};
		location.OnPostcall += () => {
			location.RemoveProgressList(location.gameObject);
		};
		location.StartCoroutine (location.MakeingProcessor ());
		return location as T;
	}
	void OnDestroy() {
		Debug.Log ("OnDestroy ...Location Durty @ {0}",this);
		if(this != null && instances.Contains (this as T)) {
			Debug.LogWarning("OnDestroy. exec! @ {0}",this);
			instances.Remove (this as T);
		}
	}
	public static T getInstance() {
		// A destroyed location is passed over: a subclass's own OnDestroy (Quest, Lobby_Dungeon) hides
		// the one above that takes it off the list.
		return instances.FirstOrDefault(c => (c as UnityEngine.Object) != null);
	}
	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the object is still alive below and
	/// getInstance still returns it. The explicit Remove drops it at once, and the type's messages
	/// and config are discarded.
	/// </summary>
	public static void ClearLocation() {
		if(getInstance() != null && (getInstance () as MonoBehaviour).gameObject) {
			UnityEngine.Object.Destroy ((getInstance () as Component).gameObject);
		}
		if(getInstance() != null ) {
			instances.Remove (getInstance ());
		}
		Messages.Remove (getName);
		LoaderAttatch.RemoveConfig (getName);
	}
	#endregion
	
	#region -getInstance
	public TState getStateInstance <TState>() where TState : class {
		return state as TState;
	}
	public TState getAdditionStateInstance <TState>() where TState : class {
		return getAdditionStateInstance(typeof(TState)) as TState;
	}
	/// <summary>
	/// Only an exact runtime type matches, so instances of subclasses of t are not returned.
	/// </summary>
	public ILocationLoaderOnState getAdditionStateInstance (Type t) {
		if(additive_state_collect.Count > 0 && additive_state_collect.Where(c => c.GetType() == t).Count () > 0) {
			return additive_state_collect.First(c => c.GetType() == t);
		}
		return null;
	}
	#endregion

	#region -chengeLocation
	static BackGroundFrame mainentity {get{return BackGroundFrame.getInstance();}}

	[Serializable]
	public class CnangelocationEnumerator {
		public Type type;
		public IEnumerator enumlator;
		public ILocationLoaderOnState instance;
	}
	static List<CnangelocationEnumerator> Changelocation_Enumerator_Collection = new List<CnangelocationEnumerator>();
	/// <summary>
	/// The coroutine belongs to the BackGroundFrame, and it is recorded by the state's runtime type
	/// so that a later change can stop it.
	/// </summary>
	static IEnumerator addChangeLocationEnumrator (ILocationLoaderOnState s) {
		var x = new CnangelocationEnumerator {
			type = s.GetType(),
			instance = s,
			enumlator = mainentity._ChangeLocationCoroutinePlay(s)
		};
		Changelocation_Enumerator_Collection.Add (x);
		return x.enumlator;
	}
	/// <summary>
	/// For records whose type equals s's runtime type, the coroutine is stopped and the record
	/// removed. With toClose, the recorded state is also closed.
	/// </summary>
	static void removeChangeLoctaionEnumrator (ILocationLoaderOnState s,bool toClose = false) {
		for(int i=0;i<Changelocation_Enumerator_Collection.Count();i++) {
			var t = Changelocation_Enumerator_Collection.ElementAt(i);
			Debug.Log ("LoctaionEnumrator ...check {0} x {1}",s.GetType (),t.type);
			if(t.type == s.GetType()) {
				Debug.Log ("LoctaionEnumrator  ...StopCoroutine {0} ",t.type);
				mainentity.StopCoroutine (t.enumlator);
				Changelocation_Enumerator_Collection.RemoveAt(i);
				if(toClose) {
					t.instance.Close();
				}
			}
		}
	}
	protected static void ChangeLocation(string statename) {
		LocationEntityBase<BackGroundFrame>.ChangeLocation (MyRefretion.createInstance<ILocationLoaderOnState>(statename));
	}
	/// <summary>
	/// Starting a change first stops, and closes, a running change to a state of the same type.
	/// </summary>
	protected static void ChangeLocation(ILocationLoaderOnState s) {
		BackGroundFrame.isChangeLocation = true;
		removeChangeLoctaionEnumrator (s,/*force*/true);
		var Coro = addChangeLocationEnumrator (s);
		mainentity.StartCoroutine (Coro);			
	}
	protected static void AdditiveLocation(ILocationLoaderOnState s) {
		var main = BackGroundFrame.getInstance ();
		main._AdditiveLocationAdd (s);
	}
	protected static void AdditiveLocationSingle(ILocationLoaderOnState s) {
		var main = BackGroundFrame.getInstance ();
		main._AdditiveLocationClear ();
		main._AdditiveLocationAdd (s);
	}
	public static void RemoveLocation(ILocationLoaderOnState s) {
		var BgFrame = BackGroundFrame.getInstance ();
		if(BgFrame == null) {
			return;
		}
		BgFrame._AdditiveLocationRemove (s);
	}
	#endregion

	#region -state proc
	/// <summary>
	/// _ChangeLocationCoroutinePlaystep records how far the change has got, from 1 to 6, and is
	/// serialized for inspection.
	/// </summary>
	protected IEnumerator _ChangeLocationCoroutinePlay(ILocationLoaderOnState s) {
		next_state = s.ToString ();
		Debug.Log ("<b><color=#00ffffff>> next_state　...{0}</color></b>\ns.changeStateScreenType(): {1}/ s.changeStateScreenTime(): {2}",s,s.changeStateScreenType (),s.changeStateScreenTime ());
		// The mask is keyed by the state's hash and released with the same key at the end.
		ScreenMaskController.setActive (true,s.GetHashCode().ToString());
		var loading_hundle = s.ToString() + "_ChangeLocationCoroutinePlay." + this.GetHashCode ();
		LoadBase.ResetAndSetLoading (loading_hundle);
		// With no matching fader entry, screen is null and no fade runs, but the wait below still
		// applies when requested.
		ACIFader screen = BackGroundFrame.getScreenFader (s.changeStateScreenType());
		if(screen != null) {
			screen.setStepTime (s.changeStateScreenTime ());
			screen.toActionOfReset ();
		}
		_ChangeLocationCoroutinePlaystep = 1;
		if(s.isWaitChangeStateOfFadeTime ()) {
			yield return new WaitForSeconds(s.changeStateScreenTime ());
		}

		_ChangeLocationCoroutinePlaystep = 2;
		// The flag is lowered before the swap, so additive requests are accepted again from here
		// on.
		BackGroundFrame.isChangeLocation = false;
		if(state != null) {
			laststate = state;
		}
		state = s;
		//　追加のロケーションを削除
		_AdditiveLocationClear ();

		// The previous state closes only after the additive states are cleared.
		if(laststate != null) {
			laststate.Close();
		}
		yield return true;

		AssetBundleDLFromXML.instance.ifOnetimeToUnload = true;
		var clearstatus = AssetBundleDLFromXML.UnloadAllAndCacheClearEnumrator ();
		_ChangeLocationCoroutinePlaystep = 3;
		// The unload enumerator advances one step per frame until it finishes.
		while(clearstatus.MoveNext ()) {
			yield return true;
		}

		_ChangeLocationCoroutinePlaystep = 4;
		// All three run in the same frame, in this order.
		s.ExecutePreAction ();
		s.Execute ();
		s.ExecutePostAction ();
		
		APEvent_PlayerGuide.Destroy ();

		_ChangeLocationCoroutinePlaystep = 5;

		var r = AssetBundleDLFromXML.GCCollect (2);
		while (!r.isFinish) {
			yield return true;
		}

		_ChangeLocationCoroutinePlaystep = 6;
		LoadBase.isLoading (false,loading_hundle);
		ScreenMaskController.setActive (false,s.GetHashCode().ToString());
		// This removes this change's own record without closing s.
		removeChangeLoctaionEnumrator (s);
		current_state = s.ToString ();
		next_state = null;
	}

	
	void _AdditiveLocationClear () {
		if(additive_state_collect.Count > 0) {
			// All serves as a loop here. The lambda always returns true, so every state is closed.
			additive_state_collect.All(c => {
				c.Close();return true;
			});
			additive_state_collect.Clear();
			additive_state_names.Clear ();
		}
	}
	void _AdditiveLocationRemove (ILocationLoaderOnState s) {
		if(additive_state_collect.Contains (s)) {
			s.Close ();
			additive_state_collect.Remove (s);
			// Names are recorded as "ToString:hash", so each instance has its own entry.
			additive_state_names.Remove (s.ToString () + ":" + s.GetHashCode());
		}
	}
	void _AdditiveLocationAdd (ILocationLoaderOnState s) {
		Debug.Log ("<b><color=#aa00aaaa>>>  additive_state　add...{0}</color></b>",s);
		// Adding a state already present closes it first, then appends and executes it again at
		// the end of the list.
		_AdditiveLocationRemove (s);
		additive_state_collect.Add (s);
		additive_state_names.Add (s.ToString () + ":" + s.GetHashCode());
		s.ExecutePreAction ();
		s.Execute ();
		s.ExecutePostAction ();
	}
	#endregion

	public override void repositionNow() {
		if(gameObject.activeSelf) {
			// The coroutine is started by name, because StopCoroutine(string) only stops
			// coroutines started by name. That restarts any pending reposition.
			StopCoroutine ("_reposition");
			StartCoroutine ("_reposition");				
		}
	}

	IEnumerator _reposition () {
		yield return true;
		LPDNGUI.refreshUIPanelStatic(gameObject,()=> {
			// The object may be destroyed before the refresh calls back, so the callback returns
			// early in that case.
			if(gameObject == null) {
				return;
			}
			var grids = GetComponentsInChildren<UIGrid>();
			if(grids.Length > 0) {
				foreach(var grid in grids) {
					grid.repositionNow = true;
					grid.enabled = true;
				}
			}
		});
	}
}
