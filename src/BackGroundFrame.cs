/*
 * Acts as the persistent background location: it queues requested location changes and additive
 * states in static properties and applies them when checkState is called. Assigning next_state
 * notifies the state through OnSetNextState. checkState then starts a change through
 * ChangeLocation and drops any pending additive requests; with no change pending it runs the
 * queued additive states, or else the single replacement. From ChangeLocation until the change
 * coroutine reaches its second step, isChangeLocation is raised and every additive setter ignores
 * what it is given. The class also steps the loader's per-frame tasks, finds screen faders by enum
 * name, and lazily loads and stores the other-settings save data.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class BackGroundFrame : LocationDefault<BackGroundFrame> {

	/// <summary>
	/// ChangeLocation raises this flag, and Start or step 2 of the change coroutine lowers it.
	/// While it is raised, all three additive setters discard their values.
	/// </summary>
	public static bool isChangeLocation;
	public ThreadAction mthread;
	[SerializeField]
	public List<string> queuentries = new List<string>();

	#region -state
	private ILocationLoaderOnState _next_state;
	/// <summary>
	/// The setter calls OnSetNextState only for a non-null value. Assigning null, as checkState and
	/// Reset do, clears the slot silently.
	/// </summary>
	public static ILocationLoaderOnState next_state {
		get{
			return getInstance()._next_state;
		}
		set{
			if(value != null){
				value.OnSetNextState();
			}
			getInstance()._next_state = value;
		}
	}
	
	private ILocationLoaderOnState _additive_state_single;
	
	private List<ILocationLoaderOnState> _additive_state_list = new List<ILocationLoaderOnState>();
	
	/// <summary>
	/// The setter never replaces the list. It appends each element of the given list, so assigning
	/// the same list twice queues its states twice.
	/// </summary>
	public static List<ILocationLoaderOnState> additive_state_list {
		get{
			return getInstance()._additive_state_list;
		}
		set{
			if(!isChangeLocation){
				foreach(var add in value){
					getInstance()._additive_state_list.Add (add);
				}
			}
		}
	}
	/// <summary>
	/// The getter returns the oldest queued additive state, or null when none is queued. The setter
	/// appends, so two assignments queue two states.
	/// </summary>
	public static ILocationLoaderOnState additive_state {
		get{
			return getInstance()._additive_state_list.Count > 0 ? getInstance()._additive_state_list.ElementAt(0) : null;
		}
		set{
			if(getInstance() && !isChangeLocation){
				getInstance()._additive_state_list.Add(value);
			}
		}
	}
	
	/// <summary>
	/// This holds a single slot. A second assignment made before checkState runs overwrites the
	/// first one.
	/// </summary>
	public static ILocationLoaderOnState additive_state_single {
		get{
			return getInstance()._additive_state_single;
		}
		set{
			if(!isChangeLocation){
				getInstance()._additive_state_single = value;
			}
		}
	}
	#endregion
	string asset_preload {get{return LoaderSetting.instance.setting_AssetBundleFilename.preload_asset;}}
	
	#region -progress
	public UILabel progress_view_object;
	#endregion

	/// <summary>
	/// Each mainframe_update_task yields one enumerator, and Update advances all of them.
	/// </summary>
	void Start () {
		isChangeLocation = false;
		foreach (var task in LoaderSetting.mainframe_update_task) {
			_enumlators.Add (task.play(null));
		}
	}
	
	private List<System.Collections.IEnumerator> _enumlators = new List<System.Collections.IEnumerator>(); 
	
	/// <summary>
	/// Each enumerator advances one step per frame. MoveNext's result is ignored.
	/// </summary>
	void Update () {
		foreach(System.Collections.IEnumerator e in _enumlators) {
			e.MoveNext ();
		}
	}

	
	/// <summary>
	/// This hides the base OnDestroy. Instead of removing only this entry, it empties the whole
	/// BackGroundFrame instance list, so getInstance returns null afterwards.
	/// </summary>
	void OnDestroy () {
		instances.Clear ();
	}

	#region -screen
	[SerializeField]
	public List<ScreenFilterContainer> screenfiler = new List<ScreenFilterContainer>();
	
	[System.Serializable]
	public class ScreenFilterContainer {
		public ACIFader fader;
		public string Key;
	}
	
	/// <summary>
	/// This needs a ScreenBlack entry in screenfiler that has a TweenAlpha in its children.
	/// </summary>
	public static void ScreenAlpha(float set) {
		getScreenMaskObject(ScreenFilter.ScreenBlack).GetComponentInChildren<TweenAlpha>().value = set;
	}
	
	/// <summary>
	/// An entry matches when its Key equals the enum name. For example, ScreenFilter.ScreenWhite
	/// matches Key "ScreenWhite". The first match wins, and the result is null with no instance or
	/// no match.
	/// </summary>
	public static ACIFader getScreenMaskObject(ScreenFilter filter = ScreenFilter.ScreenBlack) {
		if(!getInstance()){
			return null;
		}
		foreach (var sc in getInstance().screenfiler) {
			if(sc.Key == filter.ToString()) {
				return sc.fader;
			}
		}
		return null;
	}
	
	public static ACIFader getScreenFader(ScreenFilter filter = ScreenFilter.ScreenBlack) {
		return getScreenMaskObject(filter);
	}
	
	public enum ScreenFilter {
		ScreenFilter,
		ScreenBlack,
		ScreenWhite,
	}
	
	#endregion
	/// <summary>
	/// After Reset, fader lookups return null until screenfiler is filled again.
	/// </summary>
	public static void Reset() {
		next_state = null;
		getInstance().screenfiler.Clear();
	}
	
	public override string AutoComponentName(){
		return name;
	}
	public override bool AutoComponentPreActionFinished () {
		return isPreActionFinish;
	}

	[SerializeField]
	bool isPreActionFinish;
	/// <summary>
	/// isPreActionFinish becomes true only inside the nested callback, once local bundles are ready
	/// and the preload asset has loaded. AutoComponentPreActionFinished reports false until then.
	/// The OnLoaded handler queues the boot state, which the next checkState applies.
	/// </summary>
	public override void AutoComponentPreAction () {
		PluginInterface.Initialize();
		PlayerSetting_Android playersetting = new PlayerSetting_Android();
		playersetting.execute();
		Debug.Log("load PlayerSetting  ...{0}" ,playersetting);

		base.AutoComponentPreAction ();
		AssetBundleCacheIO.ClearNow(false);
		LocationEntityBase<AssetBundleTutorialLoading>.ClearLocation();
		LLState_BootFrame.ExecBootInitial();
		IAssetBundleDL<AssetBundleTutorialLoading>.ReadyLocal(()=> {
			AssetBundleDLFromXML.LoadFromKeys(new string[]{asset_preload} ,()=> {
				isPreActionFinish = true;
				Debug.Log ("AssetBundlePreLoading. ReloadLocal. ok");
			},false,true);
		});

		OnMaincall += ()=> {
			LLState_BootFrame.ExecLoadEndpointAndBootLocation();
		};
		OnLoaded += ()=> {
			next_state = new LLState_BootFrame(false);
		};
		new GameObject(".ScreenResolution").AddComponent<ScreenResolution>();
	}

	#region -deleget
	/// <summary>
	/// Precedence runs as follows: a pending next_state wins and discards queued additive states,
	/// then the additive list, then the single slot. For example, with a next_state and two
	/// additive states queued, only the change runs. Moving to LLState_BootFrame while a state is
	/// active is logged as a logout.
	/// </summary>
	public static void checkState () {
		if(getInstance() == null) {
			return;
		}

		if(next_state != null) {
			if(next_state.GetType() == typeof(LLState_BootFrame) && getInstance().state != null) {
				Logger.Write(LoaderSetting.LoggerType.LOGOUT,next_state);
			} else {
				Logger.Write(LoaderSetting.LoggerType.CHANGESTATE,next_state);
			}
			ChangeLocation(next_state);
			next_state = null;
			if(additive_state_list != null)
				additive_state_list.Clear();
			
			if(additive_state_single != null)
				additive_state_single = null;
			
		} else if(additive_state_list.Count > 0) {
			// The loop iterates a copy, so additive states queued while these execute don't break
			// it. The Clear below then discards those states.
			foreach(var state in additive_state_list.ToArray()) {
				AdditiveLocation(state);
			}
			additive_state_list.Clear();
		} else if (additive_state_single != null) {
			AdditiveLocationSingle(additive_state_single);
			additive_state_single = null;
		} 
	}
	
	#endregion
	#region -savedata
	SaveGame _save_other_setting;
	public static SaveGame save_other_setting {get{
			if(getInstance()._save_other_setting == null) {
				getInstance()._save_other_setting = getSaveInstance();
			}
			return getInstance()._save_other_setting;
		}}
	Savedata_OtherSettings _data_other_settings;
	/// <summary>
	/// On first read the data is loaded, or created new when nothing is stored. The ids in
	/// Initial_Member_List are appended; for example, "101,205" adds 101 and 205, and a non-numeric
	/// entry makes int.Parse throw. The result is then stored. SaveOtherSettings reads this
	/// property again, but the field is already set, so it doesn't recurse.
	/// </summary>
	public static Savedata_OtherSettings data_other_settings {
		get{
			if(getInstance()._data_other_settings == null) {
				Savedata_OtherSettings read = save_other_setting.Read<Savedata_OtherSettings>();
				if(read == null) {
					read = new Savedata_OtherSettings();
				}
				getInstance()._data_other_settings = read;
				if (!string.IsNullOrEmpty(DevelopPlayerSettings.instance.debugDeckSetting.Initial_Member_List)) {
					string[] initialgotlist 
						= DevelopPlayerSettings.instance.debugDeckSetting.Initial_Member_List.Split(',');
					foreach(string code in initialgotlist) {
						getInstance()._data_other_settings.inventry_list.Add(int.Parse(code));
					}	
				}
				SaveOtherSettings();
			}
			return getInstance()._data_other_settings;
		}
		set {
			getInstance()._data_other_settings = value;
			SaveOtherSettings();
		}
	}
	/// <summary>
	/// The data is read through the property, so calling this before any read triggers the first
	/// load and store.
	/// </summary>
	public static void SaveOtherSettings() {
		save_other_setting.Store<Savedata_OtherSettings>(data_other_settings);
	}
	#endregion
}
