/*
 * Describes one asset bundle entry read from an XML element, decides against the saved history
 * record whether it must be fetched again, and loads it in a coroutine. Set(XmlElement) fills the
 * fields and picks the loader type. isToLoad and the isUpdate/isNew helpers compare version and
 * both CRCs with the saved record, then fall back to file and Unity cache checks.
 * isToLoadCoroutine lets one caller per bundle load at a time through isLoadEntry under a shared
 * lock, then reuses the loaded bundle, reads the localEnc file or the cache, or downloads through
 * a loader component under the shared caching root. The loading window state is static and shared
 * by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

using System.Linq;
using MiniJSON;
using System.Xml;
using System;
using Star.CRI;

[System.Serializable]
public class ABundleHundler : ABSettingFormat
{
	public AssetBundleDLFromXML.AssetBundleInfo.UseType useType { get; set; }
	/// <summary>
	/// The bundle is not held in a field: reading looks it up by name in
	/// AssetBundleDLFromXML.instance, and every assignment, null included, goes through
	/// AddAssetBundleEntity.
	/// </summary>
	public AssetBundle assetbundle {get{ return AssetBundleDLFromXML.instance.table(name); } set { AssetBundleDLFromXML.instance.AddAssetBundleEntity(this, value); } }
	/// <summary>
	/// Clears the entry and reloadable flags before unloading, so even with no bundle loaded both
	/// flags end false. unloadAllLoadObjects is passed to AssetBundle.Unload, where true also
	/// destroys objects already loaded from the bundle.
	/// </summary>
	private void reset_hundler(bool unloadAllLoadObjects=false) {

		isLoadEntry = false;
		isReloadable = false;
		if (assetbundle) {
			Debug.Log("execute unload @ {0} ver. {1}", name, version);
			assetbundle.Unload(unloadAllLoadObjects);
			assetbundle = null;
		}


	}

	private void cacheClearExecute()
	{
		// Calls Delete again with no pause until it reports success, so the calling thread stays
		// here until then.
		while (!AssetBundleCacheIO.Delete(this, onetime, true)){ }
		isReloadable = true;
	}

	/// <summary>
	/// isToLoadCoroutine calls this with true when a loaded bundle is outdated, and with no
	/// arguments before a cache or localEnc load, which still resets isLoadEntry.
	/// </summary>
	public void UpdateCache(bool isClear = false, bool unloadAllLoadObjects = false) {
		if (isClear) {
			cacheClearExecute();
		}
		reset_hundler(unloadAllLoadObjects);
	}

	/// <summary>
	/// from_crc and from_contents_crc keep only the first pre-change values. With crc 10 and
	/// from_crc 0, Set with crc 20 gives from_crc 10 and crc 20; a later Set with 30 leaves
	/// from_crc at 10, so ResetCrc returns to 10.
	/// </summary>
	public ABundleHundler Set(ABSettingFormat from) {
		this.from_crc_debug = string.Format("set crc :{0}, {1} x {2}, {3} @ {4}", crc, contents_crc, from_crc, from_contents_crc, name);
		Debug.Log("change_crc_debug : {0}", from_crc_debug);

		if (from_crc == 0) from_crc = crc;
		if (from_contents_crc == 0) from_contents_crc = contents_crc;

		crc = from.crc;
		contents_crc = from.contents_crc;

		// The rest of the copy is done by ABundleListSerialFormat's Set, and its result is cast
		// back to this type.
		return ((ABundleListSerialFormat)this).Set(from) as ABundleHundler;
	}

	/// <summary>
	/// Restores only saved values above zero and returns whether any were restored. from_crc and
	/// from_contents_crc are not cleared, so a later call restores the same values again.
	/// </summary>
	public bool ResetCrc()
	{
		string from_crc_debug = string.Format("reset crc :{0}, {1} x {2}, {3} @ {4}", crc, contents_crc, from_crc, from_contents_crc, name);
		bool changed = false;
		if (from_crc > 0) {
			crc = from_crc;
			changed = true;
		}
		if (from_contents_crc > 0) {
			contents_crc = from_contents_crc;
			changed = true;
		}
		if (changed) Debug.Log("reset crc : {0}", from_crc_debug);
		return changed;
	}

	/// <summary>
	/// Names are turned into XML attribute keys by getAttributeKey; those ending in "__" become
	/// platform-specific keys.
	/// </summary>
	enum ASSETBUNDLE_DL_ATTRIBUTES
	{
		value,
		version,
		CRC__,
		CONTENTS_CRC__,
		dontUnload,
		Preload,
		category,
		builtin,
		onetime,
		readtype,
		revision,
	}
	/// <summary>
	/// GetAttribute turns a missing or empty attribute into null, so each ?? supplies the default;
	/// a present value that is not a valid number or bool makes Parse throw.
	/// </summary>
	public ABundleHundler Set(XmlElement p, string from) {

		fromindex = from;
		name = GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.value));
		// Outside play mode the loader type is left as it was.
		if (Application.isPlaying) {
			loader = LoaderSetting_Method.isDLFromServerAssetBundle(this) ?
							typeof(LoadAssetBundles_WWWContaints) :
							typeof(LoadAssetBundles_Containts);
		}
		version = long.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.version)) ?? "0");
		crc = uint.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.CRC__)) ?? "0");
		contents_crc = uint.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.CONTENTS_CRC__)) ?? "0");
		// A bundle whose name ends with "Preload" is kept loaded even when the attribute is absent
		// or false.
		dontUnload = bool.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.dontUnload)) ?? "false") || name.EndsWith(getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.Preload));
		category = GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.category)) ?? "none";
		builtin = bool.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.builtin)) ?? "false");
		onetime = bool.Parse(GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.onetime)) ?? "false");
		readtype = GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.readtype));
		revision = GetAttribute(p, getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES.revision));

		// These six attributes have no default, so an element lacking any of them makes uint.Parse
		// throw on null.
		CRC_WebPlayer = uint.Parse(GetAttribute(p, "CRC_WebPlayer"));
		CONTENTS_CRC_WebPlayer = uint.Parse(GetAttribute(p, "CONTENTS_CRC_WebPlayer"));
		CRC_Android = uint.Parse(GetAttribute(p, "CRC_Android"));
		CONTENTS_CRC_Android = uint.Parse(GetAttribute(p, "CONTENTS_CRC_Android"));
		CRC_iPhone = uint.Parse(GetAttribute(p, "CRC_iPhone"));
		CONTENTS_CRC_iPhone = uint.Parse(GetAttribute(p, "CONTENTS_CRC_iPhone"));

		Key = name;
		// Serialized display text, e.g. crc 12 and contents_crc 34 give "12 / 34".
		_contents_crc = string.Format("{0} / {1}", crc, contents_crc);
		_Version = version.ToString();

		return this;
	}
	[SerializeField] private string Key;
	[SerializeField] private string _contents_crc;
	[SerializeField] public string _Version;


	public string fromindex;
	public string url;
	[SerializeField] public AddType Addfrom;
	public bool isLoadEntry;
	public bool isError;
	public System.Type loader;
	public bool isOpenAssetBundle = true;

	public bool isOriginAccess = true;
	public bool isCacheAccesss = true;


	/// <summary>
	/// Set at the end of isToLoadCoroutine to report where the bundle came from;
	/// ResetIsToLoadCoroutineResult returns it to none.
	/// </summary>
	public enum downloadType
	{
		none,
		missing,
		download,
		locaCache,
	}
	public downloadType isDownloaded;

	public bool checksetting_assigned;
	public bool checksetting_ShowGauge;
	public IAssetBundleReloadSetting.accessFrom checksetting_AccessFrom;
	public IAssetBundleReloadSetting.loadType checksetting_LoadType;

	public bool isReloadable;
	public bool isOnetimeLoaded;

	public string from_crc_debug;
	public uint from_crc;
	public uint from_contents_crc;

	public enum AddType
	{
		none,
		isToLoadCoroutine_Ready,
		isToLoadCoroutine_ResultGet,
		unsaveHundle,
	}



	/// <summary>
	/// Holds the first Caching.IsVersionCached answer together with the path, version and time it
	/// was asked.
	/// </summary>
	[System.Serializable]
	class IsCachingUsedResult
	{
		public string url;
		public int version;
		public bool flag;
		public float checktime;
	}
	[SerializeField] IsCachingUsedResult _IsCachingUsedResult;


	string loading = "ABundleHundler.isToLoadCoroutine";
	/// <summary>
	/// Returns true when there is no saved record and false when the names differ. With matching
	/// names, any change in version, crc or contents_crc means reload. Otherwise an existing cache
	/// file or localEnc file means no reload, and as a last check Unity's Caching decides.
	/// </summary>
	public bool isToLoad(ABSettingFormat save) {
		if (save == null) return true;
		if (name == save.name) {



			#region 存在する時点まで

			System.Action<object> f = s => { };

			bool isMatch =
					(save.version != this.version) ||
					(save.crc != this.crc) ||
					(save.contents_crc != this.contents_crc);

			if (isMatch) {
				f(1);
				return isMatch;
			}


			if (AssetBundleCacheIO.cacheExists(save)) {
				f(2);
				return false;
			}


			if(AssetBundleCacheIO.localEncExists(save)){
				f(3);
				return false;
			}

			f(4);
			return !IsCachingUsed();

			#endregion

		} else {
			return false;
		}

	}

	public bool isEncExists(){
		return AssetBundleCacheIO.localEncExists(this);
	}

	public bool IsCachingUsedFromWWWFactory() {
		return IsCachingUsed();
	}

	/// <summary>
	/// Computed once per instance: after the first answer the stored flag is returned even if the
	/// cache changes later. While no saved record exists nothing is stored and the result is false.
	/// </summary>
	public bool IsCachingUsed() {
		var save = getSavedata();
		if (_IsCachingUsedResult == null && save != null) {
			var i = new IsCachingUsedResult();
			i.flag = Caching.IsVersionCached(AssetBundleCacheIO.cacheFilePath(save, false), contains_version);

			i.url = AssetBundleCacheIO.cacheFilePath(save, false);
			i.version = contains_version;
			i.checktime = Time.realtimeSinceStartup;
			_IsCachingUsedResult = i;
		}
		return _IsCachingUsedResult != null && _IsCachingUsedResult.flag;
	}

	/// <summary>
	/// True only when a bundle is loaded and the saved record asks for no reload.
	/// </summary>
	public bool isToLoadCoroutine_Loaded {
		get {
			return  assetbundle && !isToLoad(getSavedata());
		}
	}
	public bool isToLoadCoroutine_LoadedOrReload {
		get {
			return assetbundle || isIfDownloadNotLoad;
		}
	}
	/// <summary>
	/// True when the loading dialog is set to download everything, or when the load type is
	/// UpdateAssetOnly.
	/// </summary>
	public bool isIfDownloadNotLoad {
		get {
			return (DialogLoadingController.getInstance() != null &&
								DialogLoadingController.getInstance().isAllDownload) ||
								IfDownloadNotLoad();
		}
	}


	public void ResetIsToLoadCoroutineResult() {
			isDownloaded = downloadType.none;
	}


	static LastInfoShowBool lastInfoShowBool;
	static object lastInfoShowBoolHundle = new object();
	/// <summary>
	/// Passes result through unchanged so it can serve as a polling loop condition, while hiding
	/// the loading window once done or while a dialog is open, and otherwise showing it if the
	/// gauge is enabled.
	/// </summary>
	bool isDoneAndShowNowLoading(LoadAssetBundles_Containts g, bool result) {
		if (result) {
			information_hidden();
		} else {
			if (DialogController.IsActiveDialog) {
				information_hidden();
			} else {
				if (checksetting_ShowGauge)
					information(g);
			}


		}
		return result;
	}

	public void SetSetting(IAssetBundleReloadSetting setting) {
		//if assetbundle is cacheonly on 'target to load'
		//even if this set as false(then, means as ture)
		isOriginAccess = isPreload() ? true : setting.isOriginAccess;

		isCacheAccesss = setting.isCacheAccesss;

		checksetting_ShowGauge = setting.isShowGauge;
		checksetting_AccessFrom = setting.access;
		checksetting_LoadType = setting.type;
		checksetting_assigned = true;
	}

	/// <summary>
	/// One flag drives both the gauge and origin access, so hiding the gauge also blocks
	/// downloading in isToLoadCoroutine.
	/// </summary>
	public void ChangeShowGauge(bool bl)
	{
		checksetting_ShowGauge = bl;
		isOriginAccess = bl;
	}

	void Unload() {

		if (AssetBundleDLFromXML.getAssets().ContainsKey(name)) {
			AssetBundleDLFromXML.Unload( new string[] { name });
		}
	}
	string mGUIMessage {
		get { return AssetBundleDLFromXML.instance == null ? string.Empty : AssetBundleDLFromXML.instance.mGUIMessage; }
		set { if (AssetBundleDLFromXML.instance) AssetBundleDLFromXML.instance.mGUIMessage = value; }
	}

	/// <summary>
	/// Created on first use and again after caching_root_remove; Unity's == also treats a destroyed
	/// object as null here.
	/// </summary>
	public static GameObject caching_root {
		get {
			if (_caching_root == null) _caching_root = new GameObject(":assetbundle_caching");
			return _caching_root;
		}

	}

	public static void caching_root_remove()
	{
		GameObject.Destroy(_caching_root);
		_caching_root = null;
	}

	private static GameObject _caching_root;

	/// <summary>
	/// Each call makes a new GameObject named after the bundle under caching_root; if loader is not
	/// a LoadAssetBundles_Containts type the as cast gives null.
	/// </summary>
	private LoadAssetBundles_Containts get_assetbundle_containts(bool IsCacheChecked = true) {
		var result = FactoryPrefab.Initialize(new GameObject(this.name), caching_root).AddComponent(loader) as LoadAssetBundles_Containts;
		result.IsCacheChecked = IsCacheChecked;
		result.assetbundle = this;
		return result;
	}
	public bool isLoginAtReady {
		get {
			return LoaderSetting.instance.ASSETBUNDLE_isLoginAtReady;
		}
	}
	public static bool isDownloadAll {
		get {
			return AssetBundleDLFromXML.isAllDownload;
		}
	}

	/// <summary>
	/// The count values only label the branch that passed; the result is true when any branch
	/// condition holds.
	/// </summary>
	public bool isEntrieSafe() {
		int count = 0;
		if (isLoginAtReady) {
			if (checksetting_LoadType == IAssetBundleReloadSetting.loadType.UpdateAssetOnly) {
				if (isUpdateCheck())
					count = 1;
			} else if (isDownloadAll) {
				if (isNewOrUpdateAsset())
					count = 2;
			} else {
				if (isUpdateCheck())
					count = 11;
				else if (isDownloadable())
					count = 12;
			}
		} else if (isDownloadAll) {
			if (isNewOrUpdateAsset())
				count = 21;
		} else {
			if (isUpdateCheck())
				count = 31;
			else if (isDownloadable())
				count = 32;
		}
		return count > 0;
	}

	/// <summary>
	/// With login at ready only a changed existing record counts; otherwise a bundle with no saved
	/// record also counts.
	/// </summary>
	public bool isUpdateCheck() {
		var save = getSavedata();
		int count = 0;


		if (isLoginAtReady) {
			if (isUpdateAsset()) count = 2;
		} else {
			if (isNewOrUpdateAsset()) count = 2;
		}
		return count > 0;
	}


	/// <summary>
	/// FactoryAsset access always allows download; EverytimeNewAsset needs a new or changed bundle;
	/// UpdateAssetOnly needs a saved record that has changed.
	/// </summary>
	public bool isDownloadable() {
		var save = getSavedata();
		int count = 0;

		if (checksetting_AccessFrom == IAssetBundleReloadSetting.accessFrom.FactoryAsset){
			count = 2;
		} else if (checksetting_LoadType == IAssetBundleReloadSetting.loadType.EverytimeNewAsset && isNewOrUpdateAsset()) {
			count = 3;
		} else if (checksetting_LoadType == IAssetBundleReloadSetting.loadType.UpdateAssetOnly && isUpdateAsset()) {
			count = 4;
		}


		return count > 0;
	}

	public bool IfDownloadNotLoad() {
		return checksetting_LoadType == IAssetBundleReloadSetting.loadType.UpdateAssetOnly;
	}

	/// <summary>
	/// Both helpers call isToLoad and differ only when no saved record exists: false here, true in
	/// isNewOrUpdateAsset.
	/// </summary>
	bool isUpdateAsset() {
		var save = getSavedata();
		return save != null && isToLoad(save);
	}

	bool isNewOrUpdateAsset() {
		var save = getSavedata();
		return save == null || isToLoad(save);
	}

	bool isPreload() {
		return name == LoaderSetting.instance.setting_AssetBundleFilename.preload_asset;
	}

	public bool isBuiltinContains() {
		return fromindex == LoaderSetting.assetbundle_content_builtinid;
	}
	private ABSettingFormat _getSavedata;
	/// <summary>
	/// Finds the first history entry with the same name and keeps it. While none is found the
	/// search runs again on every call; once found it is never refreshed.
	/// </summary>
	public ABSettingFormat getSavedata() {

		if (_getSavedata==null) {
			var s = saveHundle;
			if (s != null) {
				var f= s.list.Where(c => c.name == name);
				if (f.Count() > 0) {
					foreach (var r in f) {
						_getSavedata = r;
						return r;
					}
				}
			}
		}
		return _getSavedata;
	}

	SaveGameList<ABSettingFormat, ABSettingSaveJsonData> saveHundle {
		get { return AssetBundleDLFromXML.instance != null ? AssetBundleDLFromXML.instance.SaveDataOfAssetBundleHistory : null; }
	}

	/// <summary>
	/// Names ending in "__" swap that suffix for "_" plus the platform name, so CRC__ becomes
	/// "CRC_" followed by LoaderSetting_Method.getPlatformName(); other names are used as written.
	/// </summary>
	string getAttributeKey(ASSETBUNDLE_DL_ATTRIBUTES key) {
		return !key.ToString().EndsWith("__") ? key.ToString() : key.ToString().Replace("__", "_") + LoaderSetting_Method.getPlatformName();
	}

	/// <summary>
	/// XmlElement.GetAttribute returns an empty string for a missing attribute; mapping it to null
	/// lets callers apply defaults with ??.
	/// </summary>
	string GetAttribute(XmlElement p, string keyword) {
		var attributeString = p.GetAttribute(keyword);
		return (attributeString == null || attributeString == string.Empty) ? null : attributeString;
	}


	enum LastInfoShowBool
	{
		none,
		onTrue,
		onFalse,
	}

	static IEnumerator setActiveFalse_Last;
	/// <summary>
	/// Waits loader_remove_latetime seconds, then checks once per frame until the window can be
	/// hidden.
	/// </summary>
	public static IEnumerator setActiveFalse() {
		yield return new WaitForSeconds(LoaderSetting.loader_remove_latetime);
		while (true) {
			if (hiddenLoadingWindow())
				yield break;
			yield return true;
		}
	}

	public static bool hiddenLoadingWindow() {
		if (isToActiveFalse()) {
			DialogLoadingController.setActive(false);
			return true;
		}
		return false;

	}

	static bool isToActiveFalse() {
		return AssetBundleDLFromXML.instance.isFinish_DownloadReserveCollection() || DialogController.IsActiveDialog;
	}

	/// <summary>
	/// The static state stops repeat hides: only the first hide after a show restarts the
	/// delayed-hide coroutine on BackGroundFrame, stopping the earlier one first.
	/// </summary>
	void information_hidden() {
		lock (lastInfoShowBoolHundle) {
			if (lastInfoShowBool == LastInfoShowBool.onFalse) {
				return;
			} else lastInfoShowBool = LastInfoShowBool.onFalse;

			if (LocationEntityBase<BackGroundFrame>.getInstance () != null) {
				if (setActiveFalse_Last != null) LocationEntityBase<BackGroundFrame> .getInstance ().StopCoroutine (setActiveFalse_Last);
				setActiveFalse_Last = setActiveFalse ();
				LocationEntityBase<BackGroundFrame> .getInstance ().StartCoroutine (setActiveFalse_Last);
			}
		}
	}
	/// <summary>
	/// Marks the window shown, then calls information_hidden at once, which sets the state back to
	/// hidden and starts the delayed hide. The window therefore closes once the download reserve
	/// collection finishes or a dialog opens, and the next call may show it again.
	/// </summary>
	void information(LoadAssetBundles_Containts hundle) {
		lock (lastInfoShowBoolHundle) {
			if (lastInfoShowBool == LastInfoShowBool.onTrue) {
				return;
			} else lastInfoShowBool = LastInfoShowBool.onTrue;
		}
		information_hidden();
		if (!isToActiveFalse()) {
			DialogLoadingController.setActive(true, hundle);
		}

	}


	/// <summary>
	/// True when a bundle is loaded, or when a built-in bundle uses the local loader.
	/// </summary>
	public bool isToLoadCoroutine_AssetLoad() {
		return (assetbundle != null || (loader == typeof(LoadAssetBundles_Containts) && builtin));
	}
	public IEnumerator isToLoadCoroutine() {

		mGUIMessage = null;

		mGUIMessage = string.Format(" 1-1. start isToLoadCoroutine ...{0}\n", name);

		// An already loaded, up-to-date bundle ends the coroutine before the lock is taken.
		if (isToLoadCoroutine_Loaded) {
			mGUIMessage = null;
			yield break;
		}
		try {
			Monitor.Enter(AssetBundleDLFromXML.ABundleHundlerLocker);
			// A second caller for the same bundle waits until the first one assigns the bundle
			// or ends its load.
			// The lock is taken by the first caller only for this check and for the release at the
			// end.
			if (isLoadEntry) {
				Debug.Log("[isToLoadCoroutine] 重複待機 @{0}", name);
				while (assetbundle == null && isLoadEntry) {
					yield return true;
				}
				Debug.Log("[isToLoadCoroutine] 重複待機 : 終 @{0}", name);

			} else {
				// This caller now owns the load; the flag is cleared under the same lock at the
				// end.
				isLoadEntry = true;
			}
		} finally {
			Monitor.Exit(AssetBundleDLFromXML.ABundleHundlerLocker);
		}
		mGUIMessage += string.Format("  1-2. check in entry ...{0}\n", name);
		bool isNewOrUpdate = isNewOrUpdateAsset();
		mGUIMessage += string.Format("   1-3. check in entry 2 ...{0}\n", name);

		LoadAssetBundle.CreateRequestFromByte assetbundleCache = null;
		LoadAssetBundles_Containts gc = null;

		Debug.Log("<color=#9655FF>0. @ {0}, bundle: {1}, isNewOrUpdateAsset(): {2}</color>", name, assetbundle, isNewOrUpdate);
		// A loaded bundle that needs an update is cleared from cache and unloaded, so it falls
		// through to the download path.
		if (assetbundle) {
			if (isNewOrUpdate) {
				Debug.Log("<color=#9655FF>0. clear @ {0}, hash: {1}</color>", name, assetbundle.GetHashCode());
				UpdateCache(true);
			} else {
				Debug.Log("<color=#9655FF>0. cached @ {0}, hash: {1} , bundle: {2}</color>", name, assetbundle.GetHashCode(), assetbundle);
				gc = get_assetbundle_containts();
				// from gets its own new loader object, separate from gc.
				assetbundleCache = new LoadAssetBundle.CreateRequestFromByte() {
					fromtype = LoaderSetting.instance.USING_ASSETBUNDLE_CREATEFROMTYPE,
					from = get_assetbundle_containts(),
					order = LoadAssetBundle.CreateRequestFromByte.Order.usecache,
					assetBundle = assetbundle,
				};
			}
		} else if (!isCacheAccesss) {
			Debug.Log("<color=#9655FF>1. !isCacheAccesss @ {0}</color>", name);
		} else if(!isNewOrUpdate) {

			if (onetime && AssetBundleCacheIO.localEncExists(this) ) {

				Debug.Log("<color=#9600FF>101. LoadFromLocalEnc... @ {0}</color>", name);
				mGUIMessage += string.Format("    2-1. start LoadFromLocalEnc ...{0}\n", name);

				// No bundle is loaded in this branch, so UpdateCache only resets the flags,
				// isLoadEntry included.
				UpdateCache();

				// false marks the loader as not yet cache-checked; the cache path below keeps the
				// default true.
				gc = get_assetbundle_containts(false);
				gc.isCacheLoader = true;

				assetbundleCache = LoadAssetBundle.LoadFromLocalEnc(new WWWFactory(gc));
				while (!isDoneAndShowNowLoading(gc, assetbundleCache.isDone)) {
					yield return true;
				}


				mGUIMessage += string.Format("    2-2. end LoadFromLocalEnc ...{0}\n", name);
				Debug.Log("<color=#9600FF>102. LoadFromLocalEnc... {0} ...isDone</color>", name);
			} else if (!onetime && AssetBundleCacheIO.cacheExists(this) ) {

				mGUIMessage += string.Format("    3-1. start LoadFromLocalCache ...{0}\n", name);
				Debug.Log("<color=#9600FF>1. LoadFromLocalCache... @ {0} : ver.{1}</color>", name, version);

				UpdateCache();

				gc = get_assetbundle_containts();
				gc.isCacheLoader = true;

				assetbundleCache = LoadAssetBundle.LoadFromLocalCache(new WWWFactory(gc));
				while (!isDoneAndShowNowLoading(gc, assetbundleCache.isDone)) {
					yield return true;
				}


				mGUIMessage += string.Format("    3-2. end LoadFromLocalCache ...{0}\n", name);
				Debug.Log("<color=#9600FF>2. LoadFromLocalCache... {0}/ assetbundle:{1} ...isDone</color>", name, assetbundleCache.assetBundle);
			}
		}

		// Order of outcomes: nothing to do without cache access, then a cache hit, then no origin
		// access (bundle stays unloaded), else download.
		if (!isCacheAccesss && !isNewOrUpdate) {
			Debug.Log("<color=#9600FF>7. AssetBundle... : {0} ...having</color>", name);
			isDownloaded = downloadType.none;
		} else if (assetbundleCache != null && assetbundleCache.assetBundle) {
			Debug.Log("<color=#9600FF>6. AssetBundle.Load : {0} ...OnCache @ {1}</color>", name, assetbundleCache.assetBundle);
			assetbundle = assetbundleCache.assetBundle;
			assetbundleCache.Dispose();
			assetbundleCache = null;
			isDownloaded = downloadType.locaCache;
		} else if(!isOriginAccess) {
			Debug.Log("<color=#FF00EA>3. missing asset cache @ {0}/ {1}</color>", name, GetHashCode());
			isDownloaded = downloadType.none;
		} else {
			mGUIMessage += string.Format("     4-1. start wwwfactory ...{0}\n", name);
			Debug.Log("<color=#FF00EA>4. AssetBundle.Load : {0} ...OnDownload</color>", name);

			// The loader component goes straight onto the caching root object and is destroyed
			// once its bundle is taken.
			var mainload = caching_root.gameObject.AddComponent(loader) as LoadAssetBundles_Containts;
			mainload.isCacheLoader = isBuiltinContains();
			mainload.Load(this);
			while (!isDoneAndShowNowLoading(mainload, mainload.isLoaded())) {
				yield return true;
			}
			assetbundle = mainload.assetbundle.assetbundle;
			useType = AssetBundleDLFromXML.AssetBundleInfo.UseType.download;
			AssetBundleDLFromXML.instance.setToLoadList(this);
			UnityEngine.Object.Destroy(mainload);

			mGUIMessage += string.Format("     4-9. end wwwfactory ...{0}\n", name);
			Debug.Log("<color=#FF00EA>5. AssetBundle.Load : {0} ...ok</color>", name);
			isDownloaded = downloadType.download;
		}

		// Only gc's object is destroyed here; the loader inside a cache request is not.
		if (gc) {
			UnityEngine.Object.Destroy(gc.gameObject);
		}
		// Releases this bundle for any caller waiting on isLoadEntry.
		try {
			Monitor.Enter(AssetBundleDLFromXML.ABundleHundlerLocker);
			isLoadEntry = false;
		} finally {
			Monitor.Exit(AssetBundleDLFromXML.ABundleHundlerLocker);
		}
		Debug.Log("<color=#9600FF>9. AssetBundle... : {0} ...finish</color>", name);
		mGUIMessage = null;
	}
}
