/*
 * Loads an asset bundle list as XML and turns its nodes into ABundleHundler entries grouped in
 * IAssetBundleReloadSetting objects, then loads those settings one at a time. LoadXml must run
 * first, because Count, get and isLoaded read loader_instance. After that, get calls setLoader,
 * which parses the nodes and passes a setting to AddEntry. Update then takes the setting from the
 * front of a locked queue and runs startLoadCoroutine. That coroutine merges the parsed entries
 * into the name-keyed registry and runs loadProcess on each entry. The static members work through
 * the single instance set in Awake, and the unload helpers release bundles through each handler's
 * UpdateCache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using System.Linq;

using UnityEngine;


public class AssetBundleDLFromXML : MonoBehaviour
{
	/// <summary>
	/// Set by LoadXml. Count, isLoaded and setLoader dereference it and its data, so they throw
	/// NullReferenceException if LoadXml has not run.
	/// </summary>
	private ILoadXmlUser loader_instance{ get; set; }
    /// <summary>
    /// Lock object held by loadProcess while it checks one handler. Handlers load one at a time
    /// because loadProcess waits inside this lock until isloading is empty.
    /// </summary>
    static public object current_load_hundle = new object();
    public static object ABundleHundlerLocker = new object();
    /// <summary>
    /// Guards AssetBundleReloadSettings, which is shared between AddEntry (it enqueues) and Update
    /// (it starts and dequeues).
    /// </summary>
    private static object AssetBundleReloadSettingsLocker = new object();

    [SerializeField]
	private List<ABundleHundler> _isloading = new List<ABundleHundler>();
	/// <summary>
	/// With no instance this returns a new empty list each time, so anything added to it is lost.
	/// </summary>
	public static List<ABundleHundler> isloading{
		get{
			return instance != null ? instance._isloading : new List<ABundleHundler>();
		}
	}

	[SerializeField]
	private float _Caching_ready_checktime;
	[SerializeField]
	private bool _Caching_ready;

	public static bool Caching_ready{
		get{
			return UnityEngine.Caching.ready;
		}
	}

    public bool ifOnetimeToUnload = true;

    public bool OnBootIsLoaded;
    /// <summary>
    /// True only when an instance exists and its settings queue is empty, so it becomes true after
    /// Update dequeues the last finished setting.
    /// </summary>
    public static bool IsOnBootIsLoaded{
        get{
            return instance != null && instance.AssetBundleReloadSettings.Count() == 0;
        }
    }
    /// <summary>
    /// Filled by the AddList callback that setLoader installs, and cleared by NewAssetLoadedReset
    /// at the start of every parse. isNewAssetLoaded and NewAssetLoadedReset throw when there is no
    /// instance.
    /// </summary>
    public List<ABundleHundler> NewAsset = new List<ABundleHundler>();
    public static bool isNewAssetLoaded{
        get{
            return instance.NewAsset.Count > 0;
        }
    }
    public static void NewAssetLoadedReset(){
        instance.NewAsset.Clear();
    }
	private static AssetBundleDLFromXML _instance = null;
	public static AssetBundleDLFromXML instance{
		get{
			return _instance;
		}
	}
	public bool requestReboot;
    [SerializeField]
    public List<ABundleHundler> active_entries = new List<ABundleHundler>();
    /// <summary>
    /// Loaded AssetBundle objects keyed by name. GetAssetBundleEntity and table read from this
    /// list, not from the handler registry in assets.
    /// </summary>
    [SerializeField]
    private List<AssetBundleInfo> entitys = new List<AssetBundleInfo>();
    [SerializeField]
    public List<DebugAssetBundles> entitys_log = new List<DebugAssetBundles>();
    /// <summary>
    /// Handler registry. setAssets merges into it, and getAssets mirrors it as a dictionary keyed
    /// by name.
    /// </summary>
    [SerializeField]
    private List<ABundleHundler> assets = new List<ABundleHundler>();
    /// <summary>
    /// Record for one loaded bundle. The constructor stamps loadtime with Time.time, so the value
    /// is the moment the record was created.
    /// </summary>
    [Serializable]
    public class AssetBundleInfo
    {
        public string name;
        public ABundleHundler entry;
        public AssetBundle assetBundle;
        public UseType usetype;
        public string[] contents;
        public int contents_count;

        public float loadtime;
        public enum UseType{
            cache,
            download
        }
        public AssetBundleInfo(){
            this.loadtime = Time.time;
        }
    }
    [Serializable]
    public class DebugAssetBundles
    {
        public List<AssetBundleInfo> entitys = new List<AssetBundleInfo>();
    }

    /// <summary>
    /// Passed as the second argument of setting.AddList. InitLoadList passes Recover for
    /// downloadable entries and Versionup for entries that only need an update check.
    /// </summary>
    public enum AddDownloadType{
        None,
        NewEntry,
        Versionup,
        Recover
    }

    /// <summary>
    /// Compared with ABundleHundler.category through ToString() in the getAssetOn* filters, so
    /// category strings must match these member names exactly.
    /// </summary>
    public enum AssetCategory{
        Preload,
        BootFrame,
        Quest,
        Tutorial
    }

    public List<AssetBundleInfo> GetEntitys()
    {
        return entitys;
    }
    /// <summary>
    /// Linear scan that returns the bundle of the first record with this name, or null when none
    /// matches.
    /// </summary>
    public AssetBundle GetAssetBundleEntity(string name)
    {
        foreach(var v in entitys) {
            if(v.name == name){
                return v.assetBundle;
            }
        }
        return null;
    }
    /// <summary>
    /// Removes the existing records for key, then adds a new one only when value is non-null.
    /// Passing null (or a destroyed bundle, through Unity's object comparison) therefore just
    /// removes the name.
    /// </summary>
    public void AddAssetBundleEntityOfCache(string key, ABundleHundler from, AssetBundle value)
    {
        Debug.Log("AddAssetBundleEntityOfCache : {0}, {1}", key, !value ? "empty" : value.ToString());
        for(var i = 0; i < entitys.Count; i++){
            var v = entitys.ElementAt(i);
            if(v.name == key) {
                entitys.RemoveAt(i);
            }
        }
        if(value != null){
            entitys.Add(new AssetBundleInfo { 
                name = key,
                entry = from,
                assetBundle = value
            });
        }
    }
    /// <summary>
    /// Same replace-by-name behaviour as AddAssetBundleEntityOfCache, but the key is taken from
    /// from.name.
    /// </summary>
    public void AddAssetBundleEntity(ABundleHundler from, AssetBundle value)
    {
        Debug.Log("AddAssetBundleEntity : {0}, {1}", from.name, !value ? "empty" : value.ToString());
        for(var i = 0; i < entitys.Count; i++){
            var v = entitys.ElementAt(i);
            if(v.name == from.name) {
                entitys.RemoveAt(i);
            }
        }
        if(value != null){
            entitys.Add(new AssetBundleInfo { 
                name = from.name,
                entry = from,
                assetBundle = value
            });
        }
    }

    /// <summary>
    /// Destroys the loader's GameObject together with this component.
    /// </summary>
    public void OnDestroy() {
        if(loader_instance != null) Destroy(loader_instance.gameObject);
    }
	
    [SerializeField]
    public string mGUIMessage;
    [SerializeField]
    public string mGUIMessage_MainStep;
    /// <summary>
    /// Debug overlay, drawn only in debug builds when Debug_LoadPrefab_Level is above 0 and the
    /// monitor flag is on. It shows mGUIMessage at the top right, the main step trace at the top
    /// left, and the items LoadBaseMonitor is loading at the bottom right.
    /// </summary>
    private void OnGUI()
    {
        if(Debug.isDebugBuild && LoaderSetting.instance.Debug_LoadPrefab_Level > 0) {
            if(!LoaderSetting.instance.USE_ASSETBUNDLE_DOWNLOAD_MONITOR) return;
            if(!String.IsNullOrEmpty(mGUIMessage)) {
                GUILayout.BeginArea(new Rect(Screen.width - 400, 10, 1000, 9999));
                GUILayout.TextArea(mGUIMessage);
                GUILayout.EndArea();
            }
            if(!String.IsNullOrEmpty(mGUIMessage_MainStep)) {
                GUILayout.BeginArea(new Rect(10, 10, 450, 9999));
                GUILayout.TextArea(mGUIMessage_MainStep);
                GUILayout.EndArea();
            }
            if(LoadBaseMonitor.getInstance().loading_monitor.Count > 0){
                GUILayout.BeginArea(new Rect(Screen.width - 300, Screen.height - 300, 450, 9999));
                GUILayout.TextArea("isLoading... " + "\n" + string.Join("\n", LoadBaseMonitor.getInstance().loading_monitor.Select(c=>c.ToString()).ToArray()));
                GUILayout.EndArea();
            }
            
        }
    }

    
    private float progress;

    /// <summary>
    /// Component types that ClearLoaderHundles removes from ABundleHundler.caching_root.
    /// </summary>
    static private List<Type> ClearLoaderList = new List<Type>(){
        typeof(LoadAssetBundles_Containts),
        typeof(LoadJsons_GetResourceDownloadSignedUrl),
    };

	/// <summary>
	/// Unity destroys the component later, at the end of the frame, but _instance is set to null at
	/// once, so the static accessors fall back to their empty defaults immediately.
	/// </summary>
	static public void Reset() {
        Destroy(_instance);
        _instance = null;
    }

    private SaveGameList<ABSettingFormat, ABSettingSaveJsonData> SaveDataOfAssetBundleHistoryCache;
    /// <summary>
    /// Every get rereads storage and refreshes SaveDataOfAssetBundleHistoryCache. setToLoadList
    /// edits the returned list and then assigns it back so that the setter stores it.
    /// </summary>
    public SaveGameList<ABSettingFormat, ABSettingSaveJsonData> SaveDataOfAssetBundleHistory{
        get{
            SaveDataOfAssetBundleHistoryCache = SaveGameList<ABSettingFormat, ABSettingSaveJsonData>.read();
            return SaveDataOfAssetBundleHistoryCache;
        }
        set{
            SaveGameList<ABSettingFormat, ABSettingSaveJsonData>.store(value);
        }
    }
	
	/// <summary>
	/// Stopping the coroutines can interrupt loadProcess while an entry is still in isloading. That
	/// is why both queues and isloading are cleared here: otherwise the next loadProcess would wait
	/// forever. Every registered handler is also marked as not being a load entry. InitCaching runs
	/// even when there is no instance.
	/// </summary>
	static public void ClearLoaderHundles(){
		if(instance != null){
            Debug.Log("<color=#fff000>AssetBundleDLFromXML.StopAllCoroutines</color>");
			instance.StopAllCoroutines();
			instance.AssetBundleReloadSettings.Clear();
			instance.ReloadAssetBundleEntiry.Clear();
            isloading.Clear();


            foreach(var type in ClearLoaderList) {
                foreach(var component in ABundleHundler.caching_root.gameObject.GetComponents(type)){
                    Destroy(component);
                }
            }
            foreach(var asset in getAssets()){
                asset.Value.isLoadEntry = false;
            }

		}
        AssetBundleCacheIO.InitCaching();
	}
	
	/// <summary>
	/// The type argument is not used. The method returns the existing instance or adds a new
	/// component to the BackGroundFrame object, whose Awake then sets _instance.
	/// </summary>
	static public AssetBundleDLFromXML getController(Type type) {

		return instance != null ? instance : LocationEntityBase<BackGroundFrame>.getInstance().gameObject.AddComponent<AssetBundleDLFromXML>();
	}
	void Awake() {
		_instance = this;
	}
    [SerializeField]
    private AssetBundleListSetting assetBundleListSetting;
	/// <summary>
	/// Picks the server or local list path and records filename, category and type in
	/// assetBundleListSetting; setLoader later uses these to resolve the "*" major version and to
	/// save the list settings. The old config for the filename is removed before the loader type
	/// matching the source is attached. Callbacks are registered before Load(category) so the
	/// loader can report success or a missing list.
	/// </summary>
	public void LoadXml(bool fromServer,string category, Action setListLoaded, Action setListMissing){
        LoaderSetting.pathType type = LoaderSetting_Method.isDLFromServer(fromServer) ? LoaderSetting.pathType.AssetBundleList_Of_WWW : LoaderSetting.pathType.AssetBundleList_Of_Local;
		string filename = LoaderSetting_Method.getApiPath(category, type);
        assetBundleListSetting = new AssetBundleListSetting();
        assetBundleListSetting.filename = filename;
        assetBundleListSetting.category = category;
        assetBundleListSetting.type = type;
        LoaderAttatch.RemoveConfig(filename);
        Debug.Log("** fromServer . {0}/ {1}/ {2}/ {3}", fromServer, filename, category, type);
        if(LoaderSetting_Method.isDLFromServer(fromServer)) {
		    loader_instance = LoaderAttatch.setConfig<LoadXmls_AssetBundleList>(filename);
        }else {
		    loader_instance = LoaderAttatch.setConfig<LoadXmls_AssetBundleList_OfLocal>(filename);
        }
		loader_instance.setAction(setListLoaded, setListMissing);
		loader_instance.Load(category);
	}
    
	/// <summary>
	/// The category filters compare strings. getAssetOnBootFrame also includes Preload and Quest
	/// entries.
	/// </summary>
	public static ABundleHundler[] getAssetOnPreload(){
        Dictionary<string, ABundleHundler> assets = getAssets();
        return assets.Where(c=>c.Value.category == AssetCategory.Preload.ToString()).Select(c=>c.Value).ToArray();
    }
	public static ABundleHundler[] getAssetOnBootFrame(){
        Dictionary<string, ABundleHundler> assets = getAssets();
        return assets.Where(c=>c.Value.category == AssetCategory.BootFrame.ToString()|| c.Value.category == AssetCategory.Preload.ToString()|| c.Value.category == AssetCategory.Quest.ToString()).Select(c=>c.Value).ToArray();
    }
	public static ABundleHundler[] getAssetOnBootFrame_Tutorial(){
        return new ABundleHundler[0];
    }
	public static ABundleHundler[] getAssetOnQuest(){
        Dictionary<string, ABundleHundler> assets = getAssets();
        return assets.Where(c=>c.Value.category == AssetCategory.Quest.ToString()).Select(c=>c.Value).ToArray();
    }
	/// <summary>
	/// Filters on the builtin and onetime flags, not on category: builtin entries that are not
	/// onetime.
	/// </summary>
	public static ABundleHundler[] getAssetOnQuest_Tutorial(){
        Dictionary<string, ABundleHundler> assets = getAssets();
        return assets.Where(c=>c.Value.builtin && !c.Value.onetime).Select(c=>c.Value).ToArray();
    }
	/// <summary>
	/// Builtin entries whose fromindex equals the main content id.
	/// </summary>
	public static ABundleHundler[] getAssetBuiltin(){
        Dictionary<string, ABundleHundler> assets = getAssets();
        return assets.Where(c=>c.Value.builtin && c.Value.fromindex == LoaderSetting.assetbundle_content_id).Select(c=>c.Value).ToArray();
    }
	/// <summary>
	/// Names of handlers that hold a bundle and are either onetime or not kept by
	/// KEEPLINK_NOTUNLOAD. When the registry is empty the result is an empty array.
	/// </summary>
	public static string[] getAssetOnClearList(){
        return isAssets() ? getAssets().Where(c=>(c.Value.onetime || !LoaderSetting.instance.setting_AssetBundleLoad.KEEPLINK_NOTUNLOAD) && c.Value.assetbundle).Select(c=>c.Key).ToArray() : new string[0];
    }
    public static bool isAssets(){
        return instance && instance.assets.Count > 0;
    }
	/// <summary>
	/// Builds the dictionary from assets lazily and rebuilds it whenever the cache is empty, which
	/// Reset_getAssetsCache causes. ToDictionary throws ArgumentException on duplicate names;
	/// setAssets merges by name to keep the names unique.
	/// </summary>
	public static Dictionary<string, ABundleHundler> getAssets(){
		if(instance != null) {
            if(instance.getAssetsCache.Count == 0){
                instance.getAssetsCache = instance.assets.ToDictionary(c=>c.name, c=>c);
            }
            return instance.getAssetsCache;
        }
        return new Dictionary<string, ABundleHundler>();
	}
    private Dictionary<string, ABundleHundler> getAssetsCache = new Dictionary<string, ABundleHundler>();
    //キャッシュキー削除する
	public static void Reset_getAssetsCache(){
		if(instance != null){
            instance.getAssetsCache.Clear();
        }
	}
	private static void removeAsset(string removename){
        for(int a=0; a<instance.assets.Count; a++){
            if(instance.assets[a].name == removename) {
                instance.assets.RemoveAt(a);
                Reset_getAssetsCache();
                break;
            }
        }
    }
	/// <summary>
	/// Merges list entries into the registry by name. New names are appended. For existing names
	/// the fields are copied into the existing handler, so references that settings already hold
	/// see the new values. Runtime state that is not copied, such as assetbundle, stays on the
	/// existing handler. The name snapshot is taken once, before the loop. The dictionary cache is
	/// reset after every item.
	/// </summary>
	private static void setAssets(List<ABundleHundler> addList){
        string[] names = instance.assets.Select(c=>c.name).ToArray();
        Func<string, bool> isContained = (checkname) => names.Contains(checkname);
        Func<string, ABundleHundler> findAsset = (checkname) => {
            foreach(ABundleHundler v in instance.assets) {
                if(v.name == checkname) {
                    return v;
                }
            }
            return null;
        };

        if(addList.Count > 0) {
            foreach(ABundleHundler v in addList) {
                if(!isContained(v.name)){
                    instance.assets.Add(v);
                }else{
                    var isToEqual = findAsset(v.name);
                    isToEqual.loader = v.loader;
                    isToEqual.contents_crc = v.contents_crc;
                    isToEqual.crc = v.crc;
                    isToEqual.version = v.version;
                    isToEqual.contains_version = v.contains_version;
                    isToEqual.dontUnload = v.dontUnload;
                    isToEqual.category = v.category;
                    isToEqual.name = v.name;
                    isToEqual.fromindex = v.fromindex;
                    isToEqual.builtin = v.builtin;
                    isToEqual.onetime = v.onetime;
                    isToEqual.readtype = v.readtype;
                    isToEqual.revision = v.revision;
                    isToEqual.url = v.url;
                    isToEqual.CONTENTS_CRC_Android = v.CONTENTS_CRC_Android;
                    isToEqual.CONTENTS_CRC_iPhone = v.CONTENTS_CRC_iPhone;
                    isToEqual.CONTENTS_CRC_WebPlayer = v.CONTENTS_CRC_WebPlayer;
                    isToEqual.CRC_Android = v.CRC_Android;
                    isToEqual.CRC_iPhone = v.CRC_iPhone;
                    isToEqual.CRC_WebPlayer = v.CRC_WebPlayer;
                }
                Reset_getAssetsCache();
            }
        }
    }
	
	/// <summary>
	/// Returns null when the name is not registered.
	/// </summary>
	public ABundleHundler hundle(string name){
        return getAssets().ContainsKey(name) ? getAssets()[name] : null;
    }
	public AssetBundle table(string name){
        return GetAssetBundleEntity(name);
    }
	public bool isLoaded(){
        return loader_instance.isLoaded();
    }
    [SerializeField]
    private IAssetBundleReloadSetting current_setting;
    private float progress_max{
        get{return 1;}
    }

    /// <summary>
    /// A null or empty keep list unloads everything through UnloadAll. Otherwise every registered
    /// key not in the list is unloaded, for example assets {A,B,C} with keep {B} gives
    /// _Unload({A,C}). Nothing happens when every registered key is kept.
    /// </summary>
    static public void UnloadWhitelisit(string[] dontUnloadkeys, bool bl = false, bool mustUnload = false){
        Debug.Log("call UnloadWhitelisit ... {0}", dontUnloadkeys == null ? 0 : dontUnloadkeys.Length);
        if(dontUnloadkeys == null || dontUnloadkeys.Length == 0){
            AssetBundleDLFromXML.UnloadAll(bl, mustUnload);
        }else if(getAssets().Count > 0 && dontUnloadkeys.Length > 0 && getAssets().Where(c=> !dontUnloadkeys.Contains(c.Key)).ToArray().Length > 0) {
            instance._Unload(getAssets().Where(c=> !dontUnloadkeys.Contains(c.Key)).Select(c=>c.Key).ToArray(), bl, mustUnload);
        }
    }
    static public void UnloadAll(bool bl = false, bool mustUnlinkBundle = false){
        if(getAssets().Count > 0) {
            instance._Unload(getAssets().Select(c=>c.Key).ToArray(), bl, mustUnlinkBundle);
        }
    }
    /// <summary>
    /// Passes mustUnlinkBundle as true, so KEEPLINK_NOTUNLOAD does not keep these keys loaded.
    /// </summary>
    static public void Unload(string[] keys, bool bl = false){
        instance._Unload(keys, bl, true);
    }
    /// <summary>
    /// An entry is unloaded when its key is listed, it holds a bundle, and one of three things is
    /// true: mustUnlinkBundle is set, KEEPLINK_NOTUNLOAD is off, or the handler is onetime. The
    /// handler is marked reloadable before UpdateCache(false, bl) is called, and bl is passed
    /// through unchanged.
    /// </summary>
    private void _Unload(string[] keys, bool bl = false, bool mustUnlinkBundle = false){
        System.Func<bool> assetNotCacheKeep = ()=> mustUnlinkBundle || !LoaderSetting.instance.setting_AssetBundleLoad.KEEPLINK_NOTUNLOAD;
        Dictionary<string, ABundleHundler> assets = getAssets();
        if(assets.Count > 0) {
            for(int i = 0; i < assets.Count; i++){
                var v = assets.ElementAt(i);
                if(keys.Contains(v.Key) && v.Value != null && v.Value.assetbundle != null){
                    if(assetNotCacheKeep() || v.Value.onetime){
                        if(UtilityAssetBundleLoading.develop){Debug.Log("unload assetbundle as  {0}", v.Key);}
                        Debug.Log("===================== AssetBundle.Unload : {0} =====================",v.Key);
                        v.Value.isReloadable = true;
                        v.Value.UpdateCache(false, bl);
                    }
                }
            }
        }
    }
    static public void UnloadAllAndCacheClear(){
        instance.StartCoroutine(UnloadAllAndCacheClearEnumrator());
    }
    public class UnloadAllAndCacheClearResult{
        public bool isFinish;
        public bool isReady;
        public bool isNotOnetimeToUnload;
        public bool isClearCacheFinished;
        public Dictionary<string,bool> wwwclearlist = new Dictionary<string,bool>();
    }
    /// <summary>
    /// Unloads one clear-list name per frame, then clears PrefabCollection. result is local and
    /// isNotOnetimeToUnload stays false, so only onetime handlers that report isOnetimeLoaded are
    /// unloaded here.
    /// </summary>
    static public IEnumerator UnloadAllAndCacheClearEnumrator(){
        var result = new UnloadAllAndCacheClearResult();
        result.isReady = true;
        var clearlsitst = getAssetOnClearList();
        if(clearlsitst.Length > 0){
            foreach(var name in clearlsitst) {
                IfOnetimeIsUnload(name, result);
                yield return true;
            }
        }
        if(PrefabCollection.isInstance){
            PrefabCollection.getInstance().Clear();
        }
        result.isFinish = true;
        yield break;
    }
    /// <summary>
    /// A onetime handler is unloaded once isOnetimeLoaded is set. Any other handler that holds a
    /// bundle is unloaded only when the caller's result has isNotOnetimeToUnload set.
    /// </summary>
    static public void IfOnetimeIsUnload(string name, UnloadAllAndCacheClearResult result = null){
            var a = instance.hundle(name);
            if(a != null && a.assetbundle){
                if(a.onetime && a.isOnetimeLoaded){
                    AssetBundleDLFromXML.Unload(new string[]{a.name});
                }else if(result != null && result.isNotOnetimeToUnload){
                    AssetBundleDLFromXML.Unload(new string[]{a.name});
                }
            }
    }
    public class GCCollectResult{
        public bool isFinish;
    }
    /// <summary>
    /// Yields one frame before doing any work. Type 0 stops there when LoaderSetting.isNotGCollect
    /// is set. Type 1 or higher collects, waits for pending finalizers and collects again, and
    /// every path that collects ends with two more yields.
    /// </summary>
    static public IEnumerator GCCollectAsync(int type = 0){
        yield return true;
        if(type < 1 && LoaderSetting.isNotGCollect){yield break;}
        System.GC.Collect();
        if(type >= 1){
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
        yield return true;
        yield return true;
    }
    /// <summary>
    /// For type 2 or higher, Resources.UnloadUnusedAssets starts first. The returned result's
    /// isFinish turns true when ThreadAction calls the finish action after running GCCollectAsync.
    /// </summary>
    static public GCCollectResult GCCollect(int type = 0){
        GCCollectResult r = new GCCollectResult();
        if(type >= 2){
            Debug.Log("<color=#FFFF00>called UnloadUnusedAssets</color>");
            Resources.UnloadUnusedAssets();
        }
        var threadReuslt = new ThreadAction.ThreadResult(String.Format("GCCollect.{0}", type));
        var finis = new System.Action<bool>((s) => {
            r.isFinish = true;
        });
        ThreadAction.StartCoroutineAsync(GCCollectAsync(type), finis, ref threadReuslt);
        return r;
    }
    /// <summary>
    /// Drains the same enumerator within this call, so the yields do not wait for frames and the
    /// collection finishes before the method returns.
    /// </summary>
    static public void GCCollect_DontAsync(int type = 0){
        if(type >= 2){
            Debug.Log("<color=#FFFF00>called UnloadUnusedAssets</color>");
            Resources.UnloadUnusedAssets();
        }
        IEnumerator collect = GCCollectAsync(type);
        while(collect.MoveNext()){}
    }
    static private string getHeap(){
        return "totalmemory:" + System.GC.GetTotalMemory(false) + "(heap:" + UnityEngine.Profiler.usedHeapSize/1024/1024 + "MB)";
    }
			
	/// <summary>
	/// Counts the nodename children under the index node. It throws if that node is missing or if
	/// LoadXml has not loaded data.
	/// </summary>
	public int Count(string index, string nodename){
		XmlNode pp = loader_instance.data.SelectSingleNode( LoadUri.getSelectNodeString(index) );
		return pp.SelectNodes(nodename).Count;
	}
    /// <summary>
    /// Reading the history property refreshes the cached save data from storage. isAllDownload is
    /// captured from the loading dialog before parsing starts.
    /// </summary>
    public void @get(Action callback, string index, string nodename, IAssetBundleReloadSetting setting){
        var savedatas = SaveDataOfAssetBundleHistory;
        AssetBundleDLFromXML.isAllDownload = getIsAllDownload;
        setLoader(callback, index, nodename, setting);
    }
    private bool getIsAllDownload {
        get{
            return DialogLoadingController.getInstance() != null && DialogLoadingController.getInstance().isAllDownload;
        }
    }
    /// <summary>
    /// With no instance a new empty list is returned each time, so _Add has no lasting effect then.
    /// </summary>
    static public List<ReserveStatus> information_reserve_collection{
        get{
            return instance != null ?  instance._reserve_collection : new List<ReserveStatus>();
        }
    }

    [SerializeField]
    private List<ReserveStatus> _reserve_collection = new List<ReserveStatus>();
    static public bool information_reserve_collection_ContainsKey(string key){
        foreach(var v in information_reserve_collection) {
            if(v.Key == key){
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Sets the first matching key only. The loading window is hidden even when the key is not
    /// present.
    /// </summary>
    static public void information_reserve_collection_Set(string key, bool bl){
        foreach(var v in information_reserve_collection) {
            if(v.Key == key) {
                v.Value = bl;
                break;
            }
        }
        ABundleHundler.hiddenLoadingWindow();

    }
    /// <summary>
    /// Ignores keys that already exist. The new flag defaults to false, meaning not yet downloaded.
    /// </summary>
    static public void information_reserve_collection_Add(string key, bool value = new bool()){
        foreach(var v in information_reserve_collection) {
            if(v.Key == key){
                return;
            }
        }
        information_reserve_collection.Add(new ReserveStatus() {Key = key, Value = value});
    }

    
    [Serializable]
	public class ReserveStatus{
        public string Key;
        public bool Value;
    }

    [ContextMenu("get_Information_reserve_collection")]
    private void get_Information_reserve_collection(){
        Debug.Log("information_reserve_collection? {0}", information_reserve_collection.Count);
        foreach(var v in information_reserve_collection)
        Debug.Log("...{0}/ {1}", v.Key, v.Value);
    }
    
    [ContextMenu("savedata Delete")]
    private void savedataDelete(){
        SaveGameList<ABSettingFormat, ABSettingSaveJsonData>.Delete();
    }
    [ContextMenu("check assetbundle savedata")]
    private void checkAssetBundleSavedata(){
        foreach(var s in SaveDataOfAssetBundleHistory.list) {
            Debug.Log("save @ {0} : {1}", s.name, s.version);
        }
    }
    [ContextMenu("getAssetsTest")]
    private void getAssetsTest(){
        Debug.Log("getAssets? \n{0}", string.Join(" \n ", getAssets().Select(c=>"key: " + c.Key + " assetBundle: " + c.Value.assetbundle).ToArray()));
    }

    /// <summary>
    /// BUNDLE_CACHE_KEY defaults to the current tick count, so every parse gets a distinct key
    /// unless the list supplies one in the cache key node.
    /// </summary>
    private void setLoader(Action callback, string index, string nodename, IAssetBundleReloadSetting setting) {
        Debug.Log("get ...{0}, {1}, {2}", index, nodename, setting.type);
        LoaderSetting_Method.urltarget_instance.BUNDLE_CACHE_KEY = DateTime.Now.Ticks.ToString();
        {
            XmlNode majorNode = loader_instance.data.SelectSingleNode( LoadUri.getSelectNodeString(LoaderSetting.assetbundle_content_major_version));
            XmlNode cachekeyNode = loader_instance.data.SelectSingleNode( LoadUri.getSelectNodeString(LoaderSetting.assetbundle_content_cache_key));
            // The major version is the first attribute of the matching child, whatever its name. A
            // value containing "*" is replaced by the list filename without ".xml"; for example
            // "list.xml" gives "list".
            if(majorNode != null && majorNode.SelectNodes(nodename).Count > 0){
                LoaderSetting_Method.urltarget_instance.BUNDLE_MAJOR_VERSION = majorNode.SelectSingleNode(nodename).Attributes[0].Value;
                if(!String.IsNullOrEmpty(LoaderSetting_Method.urltarget_instance.BUNDLE_MAJOR_VERSION) && LoaderSetting_Method.urltarget_instance.BUNDLE_MAJOR_VERSION.Contains("*")){
                    string resolve = assetBundleListSetting.filename.Replace(".xml", string.Empty);
                    LoaderSetting_Method.urltarget_instance.BUNDLE_MAJOR_VERSION = resolve;
                }
            }
            if(cachekeyNode != null && cachekeyNode.SelectNodes(nodename).Count > 0){LoaderSetting_Method.urltarget_instance.BUNDLE_CACHE_KEY = cachekeyNode.SelectSingleNode(nodename).Attributes[0].Value;}
        }
        AssetBundleListSetting savedata = null;
        // Only for the main content id: the resolved version and cache key are saved when there is
        // no stored setting or the stored one reports isUpdateble against the new values.
        if(index == LoaderSetting.assetbundle_content_id){
            assetBundleListSetting.BUNDLE_MAJOR_VERSION = LoaderSetting_Method.urltarget_instance.BUNDLE_MAJOR_VERSION;
            assetBundleListSetting.BUNDLE_CACHE_KEY = LoaderSetting_Method.urltarget_instance.BUNDLE_CACHE_KEY;
            assetBundleListSetting.index = index;
            savedata = LocationDefault<BackGroundFrame>.getSaveInstance().Read<AssetBundleListSetting>();
            if(savedata == null || savedata.isUpdateble(assetBundleListSetting)){
                assetBundleListSetting.saved = true;
                LocationDefault<BackGroundFrame>.getSaveInstance().Store(assetBundleListSetting);
            }
        }
        // A stored setting that has just been replaced sends the flow to the cache reload dialog
        // instead of parsing; callback is not called on this path.
        if(savedata != null && assetBundleListSetting.saved) {
            checkDownloadMajorVersion();
        }else{
            XmlNode pp = loader_instance.data.SelectSingleNode( LoadUri.getSelectNodeString(index));
        
            // When the index node or its children are missing, callback runs at once and nothing
            // is queued.
            if(pp == null) {
                callback();
                Debug.LogWarning("pp is null\n{0},  {1}", index, LoadUri.getSelectNodeString(index));
            }else{
                if(pp.SelectNodes(nodename).Count < 1) {
                    callback();
                    Debug.LogWarning("pp.SelectNodes is null");
                }else {
                    // entries.Add throws on duplicate names in the XML. fromxml keeps every parsed
                    // handler for the registry merge, but only names not yet in setting.entries
                    // that pass isEntrieSafe become load entries.
                    Dictionary<string, ABundleHundler> entries = new Dictionary<string, ABundleHundler>();
                    foreach(XmlElement item in pp.SelectNodes( nodename ))
                    {
                        ABundleHundler e1 = new ABundleHundler();
                        e1 = e1.Set(item, index);
                        CheckABundleHundler(setting, ref e1);
                        entries.Add(e1.name, e1);
                    }
                    Debug.Log("entries? {0}", entries.Count);
                    setting.fromxml = entries.Select(c=>c.Value).ToList();
                    foreach(var item in entries){
                        if(setting.entries.ContainsKey(item.Key)){
                            continue;
                        }else{
                            item.Value.SetSetting(setting);
                            if(item.Value.isEntrieSafe()) {
                                Debug.Log("....isEntrieSafe   add entries? {0}", item.Key);
                                setting.entries.Add(item.Key, item.Value);
                            }
                        }
                    }
                    NewAssetLoadedReset();
                    // Collects handlers that need an update check, are not opened for loading and
                    // are not already listed, so isNewAssetLoaded reports new content.
                    setting.AddList = (ss, tp) => {
                        if(ss.isUpdateCheck() && !NewAsset.Contains(ss) && !ss.isOpenAssetBundle){
                            Debug.Log("AddList & !isOpenAssetBundle : {0}", ss.name);
                            NewAsset.Add(ss);
                        }
                    };
                    setting.callback = callback;
                    setting.isReady = true;
                    AddEntry(setting);
                }
            }
        }
    }
    private static string preload{
        get{
            return LoaderSetting.instance.setting_AssetBundleFilename.preload_asset;
        }
    }
    /// <summary>
    /// Acts only on the preload entry and uses the first saved record with that name. For server
    /// loads it only logs. For local loads it copies the saved record into the handler when the
    /// record's client version equals bundleVersion and the cache exists. The callers shown ignore
    /// the return value.
    /// </summary>
    private static bool CheckABundleHundler(IAssetBundleReloadSetting setting, ref ABundleHundler item){
        if(item.name == preload){
            var savedatas = instance.SaveDataOfAssetBundleHistory;
            Func<string, ABSettingFormat> saveRead = (target_name)=> {
                if(savedatas != null && savedatas.list.Where(c=>c.name == target_name).Count() > 0){
                    foreach(var save in savedatas.list.Where(c=>c.name == target_name)){
                        return save;
                    }
                }
                return null;
            };
            ABSettingFormat itemsave = saveRead(preload);
            if(setting.fromServer){
                Debug.Log("<color=#ffffff>1. load from server cache \n@{0} ver.{1}/ ver.{2}/ item.version:{3} / item.contains_version:{4}</color>", preload, itemsave == null ? "empty":itemsave.version.ToString(), itemsave == null ? "empty":itemsave.contains_version.ToString(), item.version, item.contains_version);
            }else{
                if(itemsave != null) {
                    Debug.LogWarning("save preload: \nsave.clientVersion: {0}, \nsave.data: {1}, \nbundleVersion: {2}, \nclientVersion: {3}, \ncacheExists:{4}", itemsave.clientVersion, itemsave.data, LoaderSetting.instance.bundleVersion, itemsave.clientVersion == LoaderSetting.instance.bundleVersion, AssetBundleCacheIO.cacheExists(itemsave));
                }
                if(itemsave != null && itemsave.clientVersion == LoaderSetting.instance.bundleVersion && AssetBundleCacheIO.cacheExists(itemsave)) {
                    Debug.Log("<color=#ffffff>2. load from local cache \n@{0} ver.{1}/ ver.{2}/ item.version:{3} / item.contains_version:{4}</color>", preload, itemsave == null ? "empty":itemsave.version.ToString(), itemsave == null ? "empty":itemsave.contains_version.ToString(), item.version, item.contains_version);
                    item.Set(itemsave);
                    return true;
                }else{
                    Debug.Log("<color=#ffffff>3. load from new local \n@{0} ver.{1}/ ver.{2}/ item.version:{3} / item.contains_version:{4}</color>", preload, itemsave == null ? "empty":itemsave.version.ToString(), itemsave == null ? "empty":itemsave.contains_version.ToString(), item.version, item.contains_version);
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True when a server setting has just downloaded the preload entry. It then shows a dialog
    /// whose confirm action sets SkipBootFrame and reboots. loadProcess yields every frame after a
    /// true result, so it waits for that reboot.
    /// </summary>
    private bool checkDownloadUIPreloadFromServer(IAssetBundleReloadSetting setting){
        Func<bool> fromPreload = ()=>{
            if(setting.fromServer){
                if(setting.entries.Where(c=>c.Value.name == preload && c.Value.isDownloaded == ABundleHundler.downloadType.download).Count() > 0){
                    Debug.Log("<color=#ffffff>reboot at preload</color>");
                    DialogController.setActive(AutoPreloadReloadMessage(), ()=>{
                        LoaderSetting.SkipBootFrame = true;
                        DialogController.setActive(false, ()=>{
                            OnBoot.instance.Reboot();
                        });
                    });
                    return true;
                }
            }
            return false;
        };
        return fromPreload();
    }
    private string[] AutoPreloadReloadMessage(){
        return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "AssetBundleDLFromXML.AutoPreloadReloadMessage").Split(',');
    }
    private string[] AutoCacheReloadMessage(){
        return Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "AssetBundleDLFromXML.AutoCacheReloadMessage").Split(',');
    }
    /// <summary>
    /// Shows the cache reload message. Confirming it sets SkipBootFrame, then calls setActive with
    /// false and cleans the cache in its callback.
    /// </summary>
    private void checkDownloadMajorVersion(){
        string[] autoCacheReloadMessage = this.AutoCacheReloadMessage();
        Action checkok = ()=>{
                LoaderSetting.SkipBootFrame = true;
                var noGCReload = false;
                DialogController.setActive(noGCReload, ()=>{
                    UtilityAssetBundleLoading.CleanCache();
                });
        };
        DialogController.setActive(autoCacheReloadMessage, checkok);
    }
    /// <summary>
    /// Appends every registered key whose handler reports isToLoad against its saved data. Unknown
    /// keys are skipped, and result must be non-null.
    /// </summary>
    public static bool isUpdate(string[] keys, ref List<ABundleHundler> result){
        bool updated = false;
        Dictionary<string, ABundleHundler> assets = getAssets();
        foreach(var key in keys){
            if(assets.ContainsKey(key)){
                var v = assets[key];
                if(v.isToLoad(v.getSavedata())){
                    result.Add(v);
                    updated = true;
                }
            }
        }
        return updated;
    }
    /// <summary>
    /// Every history record for which isToLoad reports true is removed. A fresh record built from
    /// the handler is added and stored when no record for this name existed or when something was
    /// removed; otherwise storage is left unchanged.
    /// </summary>
    public void setToLoadList(ABundleHundler setting){
        var removeCount = 0;
        var saveHundle = SaveDataOfAssetBundleHistory;
        Func<int> count = ()=>{
            return saveHundle.list.Where(c=>c.name == setting.name).Count();
        };
        if(count() > 0) {
            for(int i = 0; i < saveHundle.list.Count; i++){
                var item = saveHundle.list.ElementAt(i);
                if(setting.isToLoad(item)) {
                    removeCount++;
                    saveHundle.list.RemoveAt(i);
                }
            }
        }
        if(count() == 0 || removeCount > 0){
            saveHundle.list.Add(new ABSettingFormat().Set(setting));
            SaveDataOfAssetBundleHistory = saveHundle;
        }
    }
    /// <summary>
    /// True when the collection is empty or every flag is true.
    /// </summary>
    public bool isFinish_DownloadReserveCollection(){
        return (information_reserve_collection.Count > 0 && information_reserve_collection.All(c=>c.Value)) || information_reserve_collection.Count == 0;
    }
    public void Clear_DownloadReserveCollection(){
        information_reserve_collection.Clear();
    }
    /// <summary>
    /// A finished collection is cleared. Otherwise, when a gauge is shown, handlers whose reserve
    /// flag is still false have their gauge turned on. Then every downloadable entry not yet listed
    /// is added with the flag false.
    /// </summary>
    private void setReserveList(IAssetBundleReloadSetting setting){
        Debug.Log("setting.isShowGauge: {0}", setting.isShowGauge);
        if(isFinish_DownloadReserveCollection()){
            Debug.Log(" ...information_reserve_collection.Clear");
            Clear_DownloadReserveCollection();
        }else if(setting.isShowGauge){
            Debug.Log("information_reserve_collection : {0}: {1}", information_reserve_collection.Count, string.Join("/", information_reserve_collection.Where(cc=>!cc.Value).Select(cc=>cc.Key).ToArray()));
            foreach(var v in getAssets()) {
                if(information_reserve_collection.Where(cc=>!cc.Value).Select(cc=>cc.Key).Contains(v.Key)){
                    v.Value.ChangeShowGauge(true);
                }
            }
        }
        foreach(var v in setting.entries.Values){
            if(v.isDownloadable() && !information_reserve_collection_ContainsKey(v.name)){
                information_reserve_collection_Add(v.name);
            }
        }
    }
    
    /// <summary>
    /// Runs under the queue lock so Update never sees a setting whose lists are only half prepared;
    /// InitLoadList runs before the setting becomes visible in the queue.
    /// </summary>
    private void AddEntry(IAssetBundleReloadSetting s){
        lock(AssetBundleReloadSettingsLocker){
            s.names = s.entries.Select(c=>c.Key).ToList();
		    Debug.Log("<color=#fff000>AddEntry : {0}</color>", string.Join(",", s.names.ToArray()));
            InitLoadList(s);
		    AssetBundleReloadSettings.Add(s);
        }
    }
    static public bool isAllDownload = false;
	
    [SerializeField]
	private List<IAssetBundleReloadSetting> AssetBundleReloadSettings = new List<IAssetBundleReloadSetting>();
    /// <summary>
    /// FIFO of single-bundle reloads. Update runs them one at a time through ReloadAssetBundle.
    /// </summary>
    [SerializeField]
	public List<ReloadEntryData> ReloadAssetBundleEntiry = new List<ReloadEntryData>();
	[Serializable]
	public class ReloadEntryData{
		public string name;
		public bool showinfo;
        public bool isStarted;
        public bool isLoaded;
    }
    /// <summary>
    /// Name passed to LoadBase.isLoading when startLoadCoroutine turns its loading state on and
    /// off.
    /// </summary>
    private string loading = "AssetBundleDLFromXML.isToLoadCoroutine";
	/// <summary>
	/// Handles only the head of each queue. For settings, startLoadCoroutine sets isStarted before
	/// its first yield, and Unity runs a coroutine up to that point inside StartCoroutine, so the
	/// next frame does not start it again. A setting with no fromxml and no entries finishes
	/// without yielding and is dequeued in the same frame. For reloads, isStarted is set here.
	/// </summary>
	void Update(){
		lock(AssetBundleReloadSettingsLocker){
			if(AssetBundleReloadSettings.Count > 0) {
				IAssetBundleReloadSetting asetting = AssetBundleReloadSettings.ElementAt(0);
				if(!asetting.isStarted){
					StartCoroutine( startLoadCoroutine(asetting));
				}
				if(asetting.isStarted && asetting.isLoaded){
					AssetBundleReloadSettings.RemoveAt(0);
				}
			}
			if(ReloadAssetBundleEntiry.Count > 0){
				ReloadEntryData a = ReloadAssetBundleEntiry.ElementAt(0);
				if(!a.isStarted){
					a.isStarted = true;
					StartCoroutine( ReloadAssetBundle( a ) );
				}
				if(a.isStarted && a.isLoaded){
					ReloadAssetBundleEntiry.RemoveAt(0);
				}
			}
            if(!cacheIOWWW){
                cacheIOWWW = GetComponent<AssetBundleCacheIOWWW>() ?? gameObject.AddComponent<AssetBundleCacheIOWWW>();
            }
            // Only when nothing is loading and both queues are empty does an active cache IO
            // component get cleared and executed. Update repeats this check every frame.
            if(!LoadBase.isLoading() && AssetBundleReloadSettings.Count == 0 && ReloadAssetBundleEntiry.Count == 0 && cacheIOWWW.isActive) {
                AssetBundleCacheIO.Clear();
                cacheIOWWW.Execute();
            }
		}
	}
	/// <summary>
	/// Unloads the bundle with the forced flag, waits one frame, then queues a normal load of the
	/// same key. It waits until that load's callback sets isLoaded, which lets Update dequeue the
	/// record.
	/// </summary>
	IEnumerator ReloadAssetBundle(ReloadEntryData setting) {
        Unload(new string[]{setting.name});
        yield return true;
        LoadFromKeys(new string[]{setting.name}, ()=>{
            setting.isLoaded = true;
        }, setting.showinfo);
        while(!setting.isLoaded) {
            yield return true;
        }
        yield break;
	}
	/// <summary>
	/// Checks the entries of every queued setting, including the one being processed.
	/// </summary>
	private bool isEntryContains(string checkname){
		foreach(IAssetBundleReloadSetting asetting in AssetBundleReloadSettings) {
			foreach(ABundleHundler v in asetting.entries.Values) {
				if(v.name == checkname) {
					return true;
				}
			}
		}
		return false;
	}

	private void resetTmpResult(Dictionary<string, ABundleHundler> entrues){
		foreach(var item in entrues.Values){
			item.ResetIsToLoadCoroutineResult();
        }
    }

	/// <summary>
	/// Resets each handler's previous coroutine result before use. Downloadable entries are opened
	/// and reported to AddList as Recover. Other entries that need an update check are reported as
	/// Versionup only in ListDownloadOnly mode, and are left unopened but reloadable. loadProcess
	/// skips unopened entries apart from setting their reserve flag.
	/// </summary>
	private void InitLoadList(IAssetBundleReloadSetting setting){
        current_setting = setting;
		resetTmpResult(setting.entries);
        setReserveList(setting);
        foreach(var v in setting.entries.Values){
            if(v.isDownloadable()) {
                Debug.Log("<color=#ffffff>isDownloadable .. {0} / isToLoad:{1}</color>", v.name, v.getSavedata() == null ? "empty" : v.isToLoad(v.getSavedata()).ToString());
                Debug.Log("<color=#ffffff>check...\nABundleHundler ...{0}\ngetSavedata ...{1}</color>", v.ToString(), v.getSavedata() == null ? "empty" : v.getSavedata().ToString());
                v.isOpenAssetBundle = true;
                v.Addfrom = ABundleHundler.AddType.isToLoadCoroutine_ResultGet;
                setting.AddList(v, AddDownloadType.Recover);
            }else if(v.isUpdateCheck()) {
                if(setting.type == IAssetBundleReloadSetting.loadType.ListDownloadOnly) {
                    Debug.Log("<color=#ffffff>isUpdateCheck .. {0}</color>", v.name);
                    v.isOpenAssetBundle = false;
                    v.isReloadable = true;
                    v.Addfrom = ABundleHundler.AddType.none;
                    setting.AddList(v, AddDownloadType.Versionup);
                }
            }
		}
	}
    /// <summary>
    /// Frame pacing: the counter rises once per handler and a frame is yielded when it exceeds this
    /// value. With 1 and fromxml present, the counter is 1 after the merge, reaches 2 after the
    /// first handler and yields, then yields after every second handler. The merge step sees the
    /// counter at 1, so setAssetsNextfram yields there only when it is 0.
    /// </summary>
    public int ProcessNextframCount = 1;
    public int setAssetsNextfram = 1;
	/// <summary>
	/// isStarted is set before the first yield so Update cannot start this setting twice.
	/// </summary>
	IEnumerator startLoadCoroutine(IAssetBundleReloadSetting setting) {
        string log = "";
        mGUIMessage_MainStep = null;
		setting.isStarted = true;
        if(setting.isShowGauge){LoadBase.isLoading(true, loading);}
        int _ProcessNextframCount = 0;

        current_setting = setting;

        if(setting.type != IAssetBundleReloadSetting.loadType.ListDownloadOnly && setting.access == IAssetBundleReloadSetting.accessFrom.FactoryAsset){
            if(Account.IsTutorial){
                LoadBase.isLoadingTips(true, tips_download_key, TipsData.typeCode.tutorial);
            }else{
                LoadBase.isLoadingTips(true, tips_download_key, TipsData.typeCode.maxdownload);
            }
        }

        // Merging the parsed list first means getAssets sees current handler data before any entry
        // loads.
        if(setting.fromxml.Count() > 0) {
            Debug.Log("<color=#ffffff>AssetBundleList update ...count: {0} </color>", setting.fromxml.Count);
            setAssets(setting.fromxml);
            _ProcessNextframCount++;
            if(_ProcessNextframCount > setAssetsNextfram){
                _ProcessNextframCount = 0;
                yield return true;
            }
        }

        int checkcount = 0;
		// Each entry's loadProcess runs inline, yielding a frame per step, so entries load
		// strictly in dictionary order.
		foreach(ABundleHundler s in setting.entries.Values) {
            IEnumerator process = loadProcess(setting, s);
            while (process.MoveNext()){
                yield return true;
            }
            log = String.Format("...5. ok {0} / {1}", ++checkcount, setting.entries.Values.Count);
            Debug.Log(log);
            mGUIMessage_MainStep = null;
            _ProcessNextframCount++;
            if(_ProcessNextframCount > ProcessNextframCount){
                _ProcessNextframCount = 0;
                yield return true;
            }
		}
        if(DialogLoadingController.getInstance()!=null) {
            DialogLoadingController.getInstance().isAllDownload = false;
        }
        // The callback runs before isLoaded is set, and Update removes the setting from the queue
        // only after that.
        setting.callback();
        LoadBase.isLoadingTips(false, tips_download_key);
        LoadBase.isLoading(false, loading);
        setting.isLoaded = true;
        log = String.Format("...6. all ok {0} / {1}", checkcount, setting.entries.Values.Count);
        Debug.Log(log);
        mGUIMessage_MainStep = null;
        yield break;
	}
    
    public static string tips_download_key = "startLoadCoroutine.tips_download_key";
    /// <summary>
    /// Opened handlers wait until isloading is empty, register themselves, then advance
    /// isToLoadCoroutine one step per frame. After that the preload reboot check runs and isloading
    /// is cleared for the next handler.
    /// </summary>
    IEnumerator loadProcess(IAssetBundleReloadSetting setting, ABundleHundler s){
        string log = "";
        if(s.isOpenAssetBundle) {
            log = String.Format("...1. call startLoadCoroutine {0}: {1}: {2}", s.name, s.version, s.GetHashCode());
            Debug.Log(log);
            mGUIMessage_MainStep = String.Format("{0}\n{1}", mGUIMessage_MainStep, log);
                    
            lock(current_load_hundle){
                while(isloading.Count > 0) {
                    yield return true;
                }
                isloading.Add(s);
                IEnumerator enumlator = s.isToLoadCoroutine();
                log = String.Format("...2. check {0}: {1}: {2}", s.name, s.version, s.GetHashCode());
                Debug.Log(log);
                mGUIMessage_MainStep = String.Format("{0} * {1}", mGUIMessage_MainStep, log);
                while(enumlator.MoveNext()){
                    mGUIMessage_MainStep = String.Format("{0}.", mGUIMessage_MainStep);
                    yield return true;
                }
                log = String.Format("...3. check {0}: {1}: {2}", s.name, s.version, s.GetHashCode());
                Debug.Log(log);
                mGUIMessage_MainStep = String.Format("{0} * {1}", mGUIMessage_MainStep, log);

                bool checkDownloadUIPreloadFromServerResult = checkDownloadUIPreloadFromServer(setting);
                while(checkDownloadUIPreloadFromServerResult) {
                    mGUIMessage_MainStep = String.Format("{0}.", mGUIMessage_MainStep);
                    yield return true;                
                }
                isloading.Clear();
                log = String.Format("...4. loaded {0}: {1}: {2}", s.name, s.version, s.GetHashCode());
                Debug.Log(log);
                mGUIMessage_MainStep = String.Format("{0} * {1}", mGUIMessage_MainStep, log);
            }
        }
        // The reserve flag is set for every entry, opened or not, which also hides the loading
        // window.
        information_reserve_collection_Set(s.name, true);
        yield return true;
        yield break;
    }
    /// <summary>
    /// Builds a setting of type AllReloadAsset from registered handlers; fromServer is true when no
    /// AssetBundleTutorialLoading instance exists. A missing "BGM_Default" is only logged and
    /// skipped. Any other missing key shows a dialog whose OK action moves BackGroundFrame to the
    /// boot frame state, and the method returns without queuing anything, so callback never runs.
    /// Repeated keys throw on entries.Add.
    /// </summary>
    static public void LoadFromKeys(string[] keys, Action callback, bool view_information = true, bool isOriginAccess = true){
        Debug.Log("<color=#12FF00>view_information? {1}, 1.load keys at...{0}</color>", String.Join(", ", keys), view_information );
        var setting = new IAssetBundleReloadSetting(true, IAssetBundleReloadSetting.loadType.AllReloadAsset);
        setting.fromServer = !LocationEntityBase<AssetBundleTutorialLoading>.getInstance();
        setting.type = IAssetBundleReloadSetting.loadType.AllReloadAsset;
        setting.isShowGauge = view_information;
        setting.isOriginAccess = isOriginAccess;
        setting.isCacheAccesss = true;
        setting.access = IAssetBundleReloadSetting.accessFrom.FactoryAsset;
        Debug.Log("getAssets() {0}", getAssets() == null ? 0 : getAssets().Count);
        foreach(var key in keys){
            if(AssetBundleDLFromXML.getAssets().ContainsKey(key)){
                var v = getAssets()[key];
                CheckABundleHundler(setting, ref v);
                v.SetSetting(setting);
                setting.entries.Add(key, v);
            }else if(key=="BGM_Default") {
                Debug.LogError("LoadFromKeys !contains key ...{0}", key);
            }else{
                Debug.LogError("LoadFromKeys !contains key ...{0}", key);
                Action botframe = () => {
                    BackGroundFrame.next_state = new LLState_BootFrame(true);
                };
                dialog("AssetBundleDLFromXML.LoadFromKeys.MissingKey", botframe, key);
                return;
            }
        } 
        // A no-op AddList keeps these loads out of NewAsset.
        setting.AddList = (ss, tp) => {};
		setting.callback = callback;
        AssetBundleDLFromXML.instance.AddEntry(setting);
        return ;
    }
    /// <summary>
    /// The message is split on commas and the third part is used as the OK button text, so the
    /// message needs at least three comma-separated parts. OK closes the dialog before running
    /// callback.
    /// </summary>
    static public void dialog(string key, Action callback, params object[] args){
        var dg = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, key, args).Split(',');
        DialogController.setActive(dg, new Dictionary<DialogController.selector, DialogController.Customize>(){
            {
                DialogController.selector.ok, 
                new DialogController.Customize{text = dg[2],
                    action = ()=>{
                        DialogController.setActive(false, null);
                        callback();
                    }
                }
            }
        }, DialogRequestManager.Request.RequestType.message);
    }

    /// <summary>
    /// A name counts as a load entry while any queued setting contains it; otherwise the registered
    /// handler's own flag decides. An unregistered name gives false.
    /// </summary>
    public bool isLoadEntry(string name){
        if(isEntryContains(name)){
            return true;
        }
        return hundle(name) != null && hundle(name).isLoadEntry;
    }

    /// <summary>
    /// Found or added lazily by Update, which runs it once loading is idle.
    /// </summary>
    [SerializeField]
    private AssetBundleCacheIOWWW cacheIOWWW;
}
