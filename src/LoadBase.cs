/*
 * Keeps process-wide registries of which caller objects are loading, loading without display,
 * loading behind a tips dialog or waiting, and drives the loading symbol, the tips dialog and one
 * change callback from them. Each register or unregister call is keyed by the caller object.
 * Removals can be delayed by LoaderSetting.loader_remove_latetime through a Timer on a shared
 * holder object, so a quick remove-then-add does not flicker the indicator. For instances, Execute
 * starts checkInit, which calls LoaderStart, waits for isInitialized, calls LoaderPostStart and
 * then runs ImplementLoad, all overridable by subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// アセットバンドル・読み込みエージェントClass
/// </summary>
public class LoadBase : MonoBehaviour {
	/// <summary>
	/// When this is null, LoadPrefabs and LoadScenes load nothing.
	/// </summary>
	public UriElements elements;
	public float intervaltime = 0;
	/// <summary>
	/// 読み込んでいるか否か
	/// </summary>
	/// <value><c>true</c> if is loading; otherwise, <c>false</c>.</value>
	public static Dictionary<object, LoadingStatus> _isLoading = new Dictionary<object, LoadingStatus> ();
	/// <summary>
	/// Callers registered here do not affect isLoading(), the symbol or the mask; only
	/// getLoadingStatus reads them.
	/// </summary>
	public static Dictionary<object, LoadingStatus> _isLoading_hidden = new Dictionary<object, LoadingStatus> ();
	/// <summary>
	/// The tips dialog stays active while any caller remains here.
	/// </summary>
	public static Dictionary<object, LoadingStatus> _isLoading_totips = new Dictionary<object, LoadingStatus> ();
	/// <summary>
	/// Only the presence of a key matters; the stored bool is never read.
	/// </summary>
	private static Dictionary<object, bool> _isWaiting = new Dictionary<object, bool>();
	/// <summary>
	/// When false, isMasking reports false even while loads are registered; Reset sets it back to
	/// true.
	/// </summary>
	public static bool maskEnable = true;

	private static System.Action _change_delegete {get;set;}
	private static GameObject _LoaderTimerObject;
	/// <summary>
	/// Created on first use, and again whenever Unity has destroyed it, because the null check uses
	/// Unity's object comparison. It is parented under the BackGroundFrame instance when one exists
	/// and holds the pending Timer for delayed removals.
	/// </summary>
	private static GameObject LoaderTimerObject {
		get {
			if (_LoaderTimerObject == null) {
				GameObject new_object = new GameObject(":LoaderTimerObject");
				if (LocationEntityBase<BackGroundFrame>.getInstance()) {
					new_object.transform.parent = LocationEntityBase<BackGroundFrame>.getInstance().transform;
				}
				_LoaderTimerObject = new_object;
			}
			return _LoaderTimerObject;
		}
	}
	private static GameObject _LoaderTipsTimerObject;
	/// <summary>
	/// A separate holder, so tips removals and general removals have independent pending timers.
	/// </summary>
	private static GameObject LoaderTipsTimerObject {
		get {
			if (_LoaderTipsTimerObject == null) {
				GameObject new_object = new GameObject(":LoaderTipsTimerObject");
				if (LocationEntityBase<BackGroundFrame>.getInstance()) {
					new_object.transform.parent = LocationEntityBase<BackGroundFrame>.getInstance().transform;
				}
				_LoaderTipsTimerObject = new_object;
			}
			return _LoaderTipsTimerObject;
		}
	}
	/// <summary>
	/// The deferred action waiting in a holder's Timer; a later call runs it at once after
	/// cancelling that timer, so no queued change is lost.
	/// </summary>
	private static System.Action lastTipsExecute;
	private static System.Action lastExecute;
	
	private static bool isLoadingObjectHidden {
		get {
			// Reads as not hidden while no BackGroundFrame instance exists, because the list
			// property then returns null.
			IsLoadingObjectHiddenList list = isLoadingObjectHiddenList;
			return list != null && list.isHidden;
		}
	}
	[SerializeField]
	private static IsLoadingObjectHiddenList isLoadingObjectHidenObject;
	/// <summary>
	/// Adds the list component to the BackGroundFrame object on first access, and returns null
	/// while no such instance exists.
	/// </summary>
	public static IsLoadingObjectHiddenList isLoadingObjectHiddenList {
		get {
			if (isLoadingObjectHidenObject == null && LocationEntityBase<BackGroundFrame>.getInstance() != null) {
				isLoadingObjectHidenObject = LocationEntityBase<BackGroundFrame>.getInstance().gameObject.AddComponent<IsLoadingObjectHiddenList>();
			}
			return isLoadingObjectHidenObject;
		}
	}
	[System.Serializable]
	public class IsLoadingObjectHiddenList : MonoBehaviour {
		[SerializeField]
		private List<string> _loadingIsHidden = new List<string>();
		/// <summary>
		/// Entries are hash-code strings, so the same object added twice needs two Removes, and
		/// objects with equal hash codes share entries.
		/// </summary>
		public void Add(object o){
			_loadingIsHidden.Add(o.GetHashCode().ToString());
		}
		public void Remove(object o){
			_loadingIsHidden.Remove(o.GetHashCode().ToString());
			// Refreshing here makes the symbol reappear after the last hider is removed, if loads
			// are still registered.
			LoaderSymbolController.View(LoadBase.isLoading() && ! isHidden);
		}
		public void Clear(){
			_loadingIsHidden.Clear();
			LoaderSymbolController.View(LoadBase.isLoading());
		}
		public int Count{
			get{
				return _loadingIsHidden.Count;
			}
		}
		public bool isHidden{
			get{
				return 0 < Count;
			}
		}
	}
	[System.Serializable]
	public class LoadingStatus {
		public string name;
		public StatusType type;
		public object call;

		public bool isLoaded;
		/// <summary>
		/// Fields are filled only when isDebug() is true; otherwise every field keeps its default.
		/// The class names MyRefretion reports at levels 2 and 4 are matched by prefix against
		/// StatusType names, in the order below, with Other as the fallback.
		/// </summary>
		public LoadingStatus(object c) {
			if (! isDebug()){
				return;
			}
			call = c;
			string class_name;
			class_name = MyRefretion.className (2);
			if (class_name.StartsWith (StatusType.AssetBundleDLFromXML.ToString ())) {
				name = MyRefretion.className (2) + "." + MyRefretion.methodName (2);
				type = StatusType.AssetBundleDLFromXML;
			}else
			if ((class_name = MyRefretion.className (4)).StartsWith (StatusType.ILoadStreamingAssets.ToString ())) {
				name = MyRefretion.className (4) + "." + MyRefretion.methodName (4);
				type = StatusType.ILoadStreamingAssets;
			}else
			if ((class_name = MyRefretion.className (2)).StartsWith (StatusType.LocationEntityBase.ToString ())) {
				name = MyRefretion.className (4) + "." + MyRefretion.methodName (4) + ": " + c.ToString ();
				type = StatusType.LocationEntityBase;
			} else
			if ((class_name = MyRefretion.className (2)).StartsWith (StatusType.FactoryAssetFromAssetBundle.ToString ())) {
				name = MyRefretion.className (4) + "." + MyRefretion.methodName (4) + ": " + c.ToString ();
				type = StatusType.FactoryAssetFromAssetBundle;
			} else {
				name = MyRefretion.className (2) + "." + MyRefretion.methodName (2);
				type = StatusType.Other;
			}
		}
		public enum StatusType {
			LocationEntityBase,
			ILoadStreamingAssets,
			AssetBundleDLFromXML,
			FactoryAssetFromAssetBundle,
			Other
		}
	}

	/// <summary>
	/// Only _isLoading counts here; hidden, tips and waiting entries are ignored.
	/// </summary>
	public static bool isLoading() {
		return 0 < _isLoading.Count;
	}
	public static LoadingStatus[] getLoadingStatus() {
		// Outside debug mode the values are null, so the array holds one null per registered
		// caller.
		return _isLoading.Concat (_isLoading_hidden).Select ((c) => c.Value).ToArray();
	}
	public static bool isLoadingTips() {
		return 0 < _isLoading_totips.Count;
	}
	private static float latetime
	{
		get{
			return LoaderSetting.loader_remove_latetime;
		}
	}
	/// <summary>
	/// Adding runs at once, while removing with a positive latetime is deferred. Any pending
	/// deferred action runs first, after its Timer is destroyed, so changes apply in call order.
	/// Example: remove A with latetime 0.5, then add B 0.2 s later; A's removal runs immediately, B
	/// is added, and the symbol stays shown.
	/// </summary>
	public static void isLoading(bool bl, object call) {
		System.Action tempreExecute = () => {
			if (bl) {
				// Indexer assignment means a caller added twice needs only one removal.
				_isLoading [call] = ! isDebug() ? null : new LoadingStatus (call);
			} else {
				_isLoading.Remove (call);
			}
			LoadBaseMonitor.Set (bl, call);
			if (_change_delegete != null) {
				_change_delegete ();
			}

			// While something hides the loading object, an add leaves the symbol alone, but a
			// removal still refreshes it.
			if (!bl || ! isLoadingObjectHidden) {
				LoaderSymbolController.View (isLoading ());
			}

			lastExecute = null;
		};
		Timer taskTimer = LoaderTimerObject.GetComponent<Timer> ();
		if (taskTimer) {
			GameObject.DestroyImmediate (taskTimer);
			if (lastExecute != null) {
				lastExecute();
			}
		}
		if (! bl && 0 < latetime) {
			lastExecute = tempreExecute;
			LoaderTimerObject.AddComponent<Timer> ().setTaskName (call.ToString()).WaitForCallback (latetime, lastExecute);
		} else {
			tempreExecute ();
		}
	}
	/// <summary>
	/// Only updates the registry, with no timer, monitor or change callback.
	/// </summary>
	public static void isLoadingHidden(bool bl, object call) {
		if (bl) {
			_isLoading_hidden [call] = ! isDebug() ? null : new LoadingStatus (call);
		} else {
			_isLoading_hidden.Remove (call);
		}
	}
	public static void isLoadingTipsClear() {
		_isLoading_totips.Clear ();
		Debug.Log (" -------------- isLoadingTipsClear --------------\n_isLoading.Count: {0}", _isLoading_totips.Count);
		DialogTipsController.setActive (false, TipsData.typeCode.none);
	}
	/// <summary>
	/// On removal the type and quest come from what the dialog currently shows, so the closing
	/// update reapplies them; on add the quest is null.
	/// </summary>
	public static void isLoadingTips(bool bl, object call, TipsData.typeCode type = TipsData.typeCode.all) {
		QuestInfo q = null;
		Debug.Log (" -------------- isLoadingTips {0} : {1} --------------", bl, call.ToString());
		if (!bl && DialogTipsController.getInstance ()) {
			type = DialogTipsController.getInstance ().current_tips;
		}
		if (!bl) {
			q = DialogTipsController.questInfo;
		}
		isLoadingTips (bl, call, type, q);
	}
	public static void isLoadingTips(bool bl, object call, TipsData.typeCode type, QuestInfo quest) {
		// Set before the registry changes, so an add clears the stored quest info.
		DialogTipsController.questInfo = quest;
		if (bl) {
			_isLoading_totips [call] = ! isDebug() ? null : new LoadingStatus (call);
		} else {
			_isLoading_totips.Remove (call);
		}
		LoadBaseMonitor.Set (bl, call);
		Debug.Log("/////////////// isLoadingTips = {0}, {1}, {2}, {3} //////////////// ", bl, call, isLoadingTips(), _isLoading_totips.Count);

		System.Action tempreExecute = () => {
			if (_change_delegete != null) {
				_change_delegete ();
			}

			if (!bl || ! isLoadingObjectHidden) {
				DialogTipsController.setActive (0 < _isLoading_totips.Count, type);
			}

			lastTipsExecute = null;
		};
		Timer taskTimerTips = LoaderTipsTimerObject.GetComponent<Timer> ();
		if (taskTimerTips) {
			DestroyImmediate (taskTimerTips);
			if (lastTipsExecute != null) {
				lastTipsExecute ();
			}
		}

		// Unlike isLoading, the delay depends on the remaining count. A removal that leaves other
		// tips callers applies at once, and only the drop to zero is deferred.
		if (_isLoading_totips.Count == 0 && 0 < latetime) {
			lastTipsExecute = tempreExecute;
			LoaderTipsTimerObject.AddComponent<Timer> ().setTaskName (call.ToString()).WaitForCallback (latetime, lastTipsExecute);
		}else{
			tempreExecute ();
		}
	}
	public static void setChangeStatusAction(System.Action a) {
		_change_delegete = a;
	}
	public static bool isWaiting() {
		return isLoading () || 0 < _isWaiting.Count;
	}
	/// <summary>
	/// A duplicate add overwrites the entry, and one removal clears the caller.
	/// </summary>
	public static void isWaiting(bool bl, object call) {
		if (bl) {
			_isWaiting [call] = bl;
		} else {
			_isWaiting.Remove (call);
		}
		if (_change_delegete != null) {
			_change_delegete ();
		}
	}
	public static bool isMasking() {
		return (maskEnable && 0 < _isLoading.Count);
	}
	/// <summary>
	/// Leaves _isLoading and the tips registry untouched, and hides the symbol whatever remains
	/// registered.
	/// </summary>
	public static void Reset() {
		_isLoading_hidden.Clear();
		_isWaiting.Clear();
		_change_delegete = null;
		maskEnable = true;
		LoaderSymbolController.View(false);
	}
	/// <summary>
	/// Swaps in a new _isLoading holding only call, which drops every other caller without running
	/// the removal logic.
	/// </summary>
	public static void ResetAndSetLoading(object call) {
		Reset ();
		Dictionary<object, LoadingStatus> _dic = new Dictionary<object, LoadingStatus> ();
		_dic.Add (call, ! isDebug() ? null : new LoadingStatus (call));
		_isLoading = _dic;
		LoadBaseMonitor.Reset (call);
	}

	/// <summary>
	/// Status objects are built only in a debug build with a positive Debug_LoadPrefab_Level and
	/// LoadingMessage set.
	/// </summary>
	private static bool isDebug() {
		if (Debug.isDebugBuild == false) {
			return false;
		}
		if (LoaderSetting.instance.Debug_LoadPrefab_Level <= 0 || LoaderSetting.instance.mIMainframeUpdateTask.LoadingMessage == false) {
			return false;
		}
		return true;
	}

	void Awake () {
		LoaderAwake ();
	}
	void Start () {
	}
	protected virtual void LoaderAwake () {
	}
	protected virtual void LoaderStart () {
	}
	protected virtual void LoaderPostStart (){
	}
	protected virtual UriPrefabsContainer LoaderStartAsync () {
		return null;
	}
	[SerializeField]
	private bool destroyed;
	protected void ToDestroy () {
		DestroyImmediate(gameObject);
		destroyed = true;
	}

	public UriPrefabsContainer uriPrefabsContainer;
	public bool isInitialized = false;
	/// <summary>
	/// If the object or the root from LoadUri.getRootTransform is inactive, the loader destroys
	/// itself and stops. Once started, a coroutine runs synchronously up to its first yield, so
	/// LoaderStart finishes before LoaderStartAsync is called, and isInitialized is already true
	/// when checkInit resumes.
	/// </summary>
	public LoadBase Execute () {
		if (! gameObject.activeInHierarchy || ! LoadUri.getRootTransform(transform).gameObject.activeInHierarchy) {
			ToDestroy ();
			return this;
		}
		StartCoroutine (checkInit());
		uriPrefabsContainer = LoaderStartAsync ();
		isInitialized = true;
		return this;
	}
	/// <summary>
	/// Polls through TryLoop until thread_result reports loaded, then takes its item as the
	/// container and marks the loader initialized.
	/// </summary>
	private IEnumerator checkThread (ThreadAction.ThreadResult thread_result) {
		var loopthread = new TryLoop (0).setMethod (
			() => {
				return ! thread_result.isLoaded;
			}
		);
		while (loopthread.Next ()) {
			yield return true;
		}
		uriPrefabsContainer = thread_result.item as UriPrefabsContainer;

		isInitialized = true;
	}
	/// <summary>
	/// Initialization
	/// </summary>
	/// <returns>The init.</returns>
	public IEnumerator checkInit () {

		LoaderStart ();
		yield return true;

		while (! isInitialized) {
			yield return true;
		}
		LoaderPostStart ();
		// Checked after LoaderPostStart, so a loader deactivated in the meantime never loads.
		if (isEnable) {
			StartCoroutine (ImplementLoad ());
		}
		yield break;
	}
	public bool isEnable {
		get {
			// this != null uses Unity's check, so a destroyed component reads false instead of
			// throwing.
			return this != null && gameObject != null && gameObject.activeInHierarchy && LoadUri.getRootTransform (transform).gameObject.activeInHierarchy;
		}
	}
	protected virtual IEnumerator ImplementLoad () {
		yield break;
	}

	/// <summary>
	/// Hides MonoBehaviour.StartCoroutine. Coroutines run on the location from LoadUri.getLocation
	/// when one exists, which ties them to that object rather than to this self-destroying loader.
	/// Without a location they run here only if the object is active, and with an inactive root
	/// nothing starts and a warning is logged.
	/// </summary>
	public void StartCoroutine (IEnumerator n) {
		MonoBehaviour location = LoadUri.getLocation (gameObject);
		if (transform.root.gameObject.activeInHierarchy) {
			if (location) {
				LoadUri.getLocation (gameObject).StartCoroutine (n);
			} else {
				if (gameObject.activeInHierarchy) {
					base.StartCoroutine (n);
				}
			}
		} else {
			Debug.LogWarning ("not active gameobject ...{0}", transform.root);
		}
	}
}
