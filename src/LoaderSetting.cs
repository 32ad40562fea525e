/*
 * Holds the loader's configuration on one Unity object, reached through the static instance
 * property, which returns OnBoot.instance.loadersetting or null when there is no OnBoot.
 * Per-pathType dictionaries and lists say where each kind of content is fetched from and how its
 * file or API name is formatted. Setting objects assigned in the inspector (screen size, asset
 * bundle load, filenames, NGUI, logging, debug flags) are exposed through forwarding properties.
 * Init must run before persistentDataPath is read, because Init is what fills the cached path.
 * Most static getters use instance without a null check, so OnBoot must exist when they are read;
 * the check_* intervals fall back to 0 instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuaraLio.ModuleOrigin;
using QuaraLio.MemoryOrigin;
using QuaraLio.DebugExtend;
using QuaraLio.ModuleExtend;
using QuaraLio.ModuleExtend.Json;
using QuaraLio.Event;
using QuaraLio.DebugOrigin;
using QuaraLio.Network;
using QuaraLio.Network.Json;
using QuaraLio.ModuleExtend.Xml;

/// <summary>
/// 設定ファイル作成用
/// </summary>
public class LoaderSetting : LoaderSetting_Method {
	#region --- enum ---
	/// <summary>
	/// Kinds of content the loader handles. Every value is a key in each of the five pathType
	/// dictionaries below, so a new value needs an entry in all five, or their indexers throw
	/// KeyNotFoundException.
	/// </summary>
	public enum pathType{
		Prefab,
		Scene,
		Xml,
		Messages,
		AssetBundleFromLocal,
		AssetBundleFromWWW,
		AssetBundleList_Of_WWW,
		AssetBundleList_Of_Local,
		Json,
		www,
		VSequence,
		VSequenceMessage,
		Quest,
		PrefabParts,
	}

	/// <summary>
	/// When asset bundle downloading happens relative to login. The value in use is read from
	/// setting_AssetBundleLoad through ASSETBUNDLE_DOWNLOAD_TIMING.
	/// </summary>
	public enum AssetBundleDownloadTiming{
		LoginAtReload,
		LoginAtReady,
	}
	
	/// <summary>
	/// Names the AssetBundleList variants; the one in use is stored in
	/// Current_AssetBundleList_Name.
	/// </summary>
	public enum AssetBundleListNameType{
		Common,
		Preload,
		Builtin,
		Debug,
		Release,
	}
	
	/// <summary>
	/// Resources.Loadを読み込む範囲
	/// </summary>
	public enum LoadStreaming_Exclusion_Type{
		None,			//未使用
		FilterFile,		//フィルターに登録されたAssetBundleファイル以外全部OK
		FilterServer,	//サーバー側のAssetBundleリストから取得したファイル以外全部OK
	}
	
	
	/// <summary>
	/// ログの種類
	/// </summary>
	public enum LoggerType{
		/// <summary>
		/// Log categories; the static LogAvtivity property returns a list of these values taken
		/// from setting_LogActivity.
		/// </summary>
		None,
		LOGIN,
		LOGOUT,
		QUIT,
		RESULTCODE,
		ERROR,
		WARNING,
		LOG,
		RECOVERACTION,
		
		ONCLICK,
		ONDOUBLECLICK,
		CHANGESTATE,
		TUTORIAL,
		BROKEN_SAVE,
	}
	#endregion
	
	/// <summary>
	/// xml用キー名
	/// </summary>
	public enum XmlKeys{
		content,
		elements,
		databind,
		item,
		
		basedir,
		decorat,
		assetbundle,
		wavetype,
		playerguide,
	}
	
	
	//フェードアウトにかける時間。ミリ秒
	public const float audio_fadeout_time = 60f;
	
	//現在読み込んでいるAssetBundleListのタイプ名。内部処理用。
	public AssetBundleListNameType Current_AssetBundleList_Name;
	public string Current_AssetBundleList_NameString;
	
	/// <summary>
	/// True only when Current_AssetBundleList_NameString holds text: both null and "" give false.
	/// </summary>
	public bool isUse_Current_AssetBundleList_NameString{
		get{
			return ! string.IsNullOrEmpty(Current_AssetBundleList_NameString);
		}
	}
	private bool On_Debug_Api_Custom_Use;
	
	//BNGKTIDを使用
	public bool USE_GARRIREX_KTID;
	
	//端末に記憶する情報に端末固有名称を使う
	public bool USE_ACCOUNT_MEMORY;
	
	//デバッグのKTID選択用
	public bool DEBUG_KTID_CUSTOM_ID;
	/// <summary>
	/// Paired by name with DEBUG_KTID_CUSTOM_ID; the default is a 20-character string of digits.
	/// </summary>
	public string DEBUG_KTID_CUSTOM_IDSTRING = "01234567890123456789";
	
	
	//スレッドアクションを使用する
	public bool USE_THREAD_ACTION;
	
	//プライオリティの低いGCを使用する
	public bool USE_GCCOLLECT;
	
	/// <summary>
	/// ゲームメインに関する設定
	/// </summary>
	public static readonly string library_version = "1.0.3515";
	public string APP_ID;
	public string bundleVersion; //build version
	public string android_bundleIdentifier;
	
	
	/// <summary>
	/// Copied into Application.targetFrameRate by IPlayerSetting.execute.
	/// </summary>
	public int targetFrameRate = 60;
	/// <summary>
	/// IPlayerSetting.execute passes this to Caching.expirationDelay. A negative value, such as the
	/// default -1, skips the assignment and leaves Unity's own setting in place.
	/// </summary>
	[SerializeField]
    public int expirationDelay = -1;
    /// <summary>
    /// Size in megabytes. IPlayerSetting.execute multiplies it by 1024L * 1024L into bytes for
    /// Caching.maximumAvailableDiskSpace: 500 becomes 524288000. The long arithmetic keeps large
    /// values such as 4096 from overflowing int, and any negative value skips the assignment.
    /// </summary>
    [SerializeField]
	public int maximumAvailableDiskSpace = -1;
	
	/// <summary>
	/// Optional font assigned in the inspector. When it is left null, getDefaultFont loads
	/// DefaultFont on first read and stores the result here.
	/// </summary>
	[SerializeField]
	private Font _getDefaultFont;
	
	/// <summary>
	/// Not serialized, so it holds nothing until Init copies Application.persistentDataPath into
	/// it. The static persistentDataPath returns this cached copy.
	/// </summary>
	[NonSerialized]
	private string _persistentDataPath;
	
	public float ACCESS_API_TIMEOUT = 15.0f;
	public float LOADING_DIALOG_TIME  = 0.5f;
	
	
	public String LOG_DATA_VERSION = "1406100001";
	public String SAVEGAME_ACCOUNT = "1403190005";
	/// <summary>
	/// SAVEGAME_VERSION is the default that LocationDefault.getSaveDataVersion passes to each new
	/// SaveGame, so changing it changes the version given to every location's save.
	/// </summary>
	public String SAVEGAME_VERSION = "1403190005";
	
	public string COPYRIGHT_STRING = "(c) Example Games Inc.";
	
	//Resources以下のフォントを指定　Resourcesに置いてる理由はサイズ取得
	public string DefaultFont = "UI/Fonts/FOT-NewRodinPro-B";
	
	/// <summary>
	/// Date format with minute resolution, producing 12 digits: a four-digit year, then two digits
	/// each for month, day, hour and minute.
	/// </summary>
	public string Webview_DateFormat = "yyyyMMddHHmm";
	
	/// <summary>
	/// The order matters. Platform setup runs first, then the data path is cached, then the asset
	/// bundle cache IO is initialised. Until this runs, the static persistentDataPath returns null.
	/// </summary>
	public void Init(){
		InitPlatform();
		_persistentDataPath = Application.persistentDataPath;
		AssetBundleCacheIO.init();
	}
	
	/// <summary>
	/// Read from LoaderSetting_Method.urltarget_instance, so that object must be set before this is
	/// used.
	/// </summary>
	public string CLIENT_VERSION{
		get{
			return LoaderSetting_Method.urltarget_instance.CLIENT_VERSION;
		}
	}
	
	/// <summary>
	/// Loads lazily. The first read with no inspector font calls FactoryPrefab.Load on the path in
	/// instance.DefaultFont, and later reads return the cached font. If the load gives null, the
	/// next read tries again.
	/// </summary>
	public Font getDefaultFont{
		get{
			if(_getDefaultFont == null){
				_getDefaultFont = FactoryPrefab.Load<Font>(instance.DefaultFont);
			}
			return _getDefaultFont;
		}
	}
	
	/// <summary>
	/// Static access through instance, so it needs OnBoot present and Init already run.
	/// </summary>
	public static string persistentDataPath{
		get{
			return instance._persistentDataPath;
		}
	}
	
	#region --- file load ---
	/// <summary>
	/// ファイル読み込み関係設定
	/// </summary>
	public static List<pathType> InAssetBundle = new List<pathType>{
		pathType.Json,
		pathType.Messages,
		pathType.Prefab,
		pathType.PrefabParts,
		pathType.Scene,
		pathType.Xml,
		pathType.Quest,
		pathType.VSequence,
		pathType.VSequenceMessage
	};
	
	/// <summary>
	/// ローカルから取得するAssetBundle
	/// </summary>
	public static readonly List<string> loadfromlocal_bundlename = new List<string>();
	/// <summary>
	/// Maps twelve text asset names to the bundle that holds them; every entry points to
	/// UI_Preload. Reading a name that is not listed through the indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<string, string> textasset_bundlename 
														= new Dictionary<string, string>{
		{"Message_BackGroundFrame",			"UI_Preload"},
		{"Message_BootFrame",				"UI_Preload"},
		{"Message_AssetBundleLoading",		"UI_Preload"},
		{"Message_AssetBundlePreLoading",	"UI_Preload"},
		{"Message_AssetBundleTutorialLoading",	"UI_Preload"},
		{"UriOfPrefab_BackGroundFrame",			"UI_Preload"},
		{"UriOfPrefab_BootFrame",				"UI_Preload"},
		{"UriOfPrefab_AssetBundleLoading",		"UI_Preload"},
		{"UriOfPrefab_AssetBundlePreLoading",	"UI_Preload"},
		{"UriOfPrefab_AssetBundleTutorialLoading",	"UI_Preload"},
		{"UriOfPrefab_Takeover",				"UI_Preload"},
		{"LoadJsons_TipsData",					"UI_Preload"},
	};
	
	/// <summary>
	/// ネットから取るやつら
	/// </summary>
	public static List<pathType> www_pathtype = new List<pathType>{
		pathType.www,
		pathType.AssetBundleFromWWW,
		pathType.AssetBundleList_Of_WWW,
	};
	
	/// <summary>
	/// ローカルから取るやつら
	/// </summary>
	public static List<pathType> local_pathtype= new List<pathType>{
		pathType.AssetBundleList_Of_Local,
		pathType.AssetBundleFromLocal
	};
	
	/// <summary>
	/// The lists InAssetBundle, www_pathtype and local_pathtype split the 14 pathType values into
	/// 9, 3 and 2, with no value in two lists. Here the four AssetBundle types map to an empty
	/// bundle name and the other ten to Text_Default.
	/// </summary>
	public static Dictionary<pathType, string> bundlename = new Dictionary<pathType, string>(){
		{pathType.Prefab,"Text_Default"},
		{pathType.Scene, "Text_Default"},
		{pathType.Xml,	 "Text_Default"},
		{pathType.Messages, "Text_Default"},
		{pathType.AssetBundleFromLocal, ""},
		{pathType.AssetBundleFromWWW, ""},
		{pathType.AssetBundleList_Of_WWW, ""},
		{pathType.AssetBundleList_Of_Local, ""},
		{pathType.Json,	 "Text_Default"},
		{pathType.www, "Text_Default"},
		{pathType.VSequence, "Text_Default"},
		{pathType.VSequenceMessage,	"Text_Default"},
		{pathType.Quest,	"Text_Default"},
		{pathType.PrefabParts, "Text_Default"},
	};
	
	//Resourcesフォルダから各ファイルを取りにいくとき用。いらんか
	public static Dictionary<pathType, string> filepath = new Dictionary<pathType, string>(){
		{pathType.Prefab, ""},
		{pathType.Scene,  ""},
		{pathType.Xml,  ""},
		{pathType.Messages, ""},
		{pathType.AssetBundleFromLocal, "AssetBundle/"},
		{pathType.AssetBundleFromWWW, ""},
		{pathType.AssetBundleList_Of_WWW, ""},
		{pathType.AssetBundleList_Of_Local, ""},
		{pathType.Json,  ""},
		{pathType.www, ""},
		{pathType.VSequence, ""},
		{pathType.VSequenceMessage, ""},
		{pathType.Quest, ""},
		{pathType.PrefabParts, ""},
	};
	
	/// <summary>
	/// Format strings for remote names: {0} takes a prefix and {1} a name, so Prefab with prefix P
	/// and name Home gives PUriOfPrefab_Home. AssetBundleFromWWW also uses {2} and {3}, so
	/// string.Format needs four arguments there or it throws FormatException. Scene uses only {0}.
	/// </summary>
	public static Dictionary<pathType, string> apiname = new Dictionary<pathType, string>(){
		{pathType.Prefab,	"{0}UriOfPrefab_{1}"},
		{pathType.Scene,	"{0}UriOfScene"},
		{pathType.Xml, 		"{0}UriOfXml_{1}"},
		{pathType.Messages, "{0}Message_{1}"},
		{pathType.AssetBundleFromLocal, "{0}{1}.unity3d"},
		{pathType.AssetBundleFromWWW, 	"{0}{2}/{3}/{1}.unity3d"},
		{pathType.AssetBundleList_Of_WWW, 	"{0}AssetBundleList_{1}.xml"},
		{pathType.AssetBundleList_Of_Local, "{0}AssetBundleList_{1}.xml"},
		{pathType.Json,	   	"{0}LoadJsons_{1}"},
		{pathType.www,		"{0}index.php{1}"},
		{pathType.VSequence,		"{0}Adv_{1}"},
		{pathType.VSequenceMessage, "{0}Txt_{1}"},
		{pathType.Quest, 			"{0}UriOfPrefab_{1}"},
		{pathType.PrefabParts,		"{0}{1}"},
	};
	
	//ローカルextから各ファイルを格納したフォルダ名を取る
	public static Dictionary<pathType, string> filepath_local = new Dictionary<pathType, string>(){
		{pathType.Prefab, 	"UriOfPrefab/"},
		{pathType.Scene,  	"UriOfScene/"},
		{pathType.Xml,  	"UriOfXml/"},
		{pathType.Messages, "Message/"},
		{pathType.AssetBundleFromLocal,"AssetBundle/"},
		{pathType.AssetBundleFromWWW,	""},
		{pathType.AssetBundleList_Of_WWW, 	"AssetBundle/"},
		{pathType.AssetBundleList_Of_Local, "AssetBundle/"},
		{pathType.Json,  		"Json/"},
		{pathType.www, 		""},
		{pathType.VSequence, 		"AdvSequence/"},
		{pathType.VSequenceMessage, "AdvText/"},
		{pathType.Quest, 			"UriOfQuest/"},
		{pathType.PrefabParts, 		"UriOfPrefab/"},
	};
	
	/// <summary>
	/// Local forms of apiname that add a file extension. Json with prefix P and name Tips gives
	/// PLoadJsons_Tips.txt, while most other types end in .xml. AssetBundleFromWWW needs only {0}
	/// and {1} here, unlike its four-argument remote form.
	/// </summary>
	public static Dictionary<pathType, string> apiname_local = new Dictionary<pathType, string>(){
		{pathType.Prefab,	"{0}UriOfPrefab_{1}.xml"},
		{pathType.Scene,	"{0}UriOfScene.xml"},
		{pathType.Xml, 		"{0}UriOfXml_{1}.xml"},
		{pathType.Messages, "{0}Message_{1}.xml"},
		{pathType.AssetBundleFromLocal, "{0}{1}.unity3d"},
		{pathType.AssetBundleFromWWW, 	"{0}{1}.unity3d"},
		{pathType.AssetBundleList_Of_WWW, 	"{0}AssetBundleList_{1}.xml"},
		{pathType.AssetBundleList_Of_Local, "{0}AssetBundleList_{1}.xml"},
		{pathType.Json,	   "{0}LoadJsons_{1}.txt"},
		{pathType.www,		"{0}index.php{1}"},
		{pathType.VSequence,		"{0}Adv_{1}.xml"},
		{pathType.VSequenceMessage, "{0}Txt_{1}.xml"},
		{pathType.Quest, 			"{0}UriOfPrefab_{1}.xml"},
		{pathType.PrefabParts,		"{0}{1}.xml"},
	};
	#endregion
	
	//--- PlayerGuideの除外リスト ---//
	public static List<Type> playerguide_whitelist = new List<Type>{
		typeof(BackGroundFrame),
		typeof(BootFrame),
		typeof(PlayerGuide),
		typeof(MonsterManager),
		typeof(OwnerProfileManager)
	};
	
	//メインフレーム管理クラス
	public IMainframeUpdateTaskSetting mIMainframeUpdateTask;
	//LPDのイベント
	public IActionsOfVALVORIA ClassActioinsOfVALVORIA = new ActioinsOfVALVORIA_es1416();
	/// <summary>
	/// Format for event names: formatting with Foo gives APEvent_Foo.
	/// </summary>
	public static readonly string VALVORIAAttachEventName = "APEvent_{0}";
	
	//メインフレームで動くロボット
	public static IMainframeUpdateTask[] mainframe_update_task = new IMainframeUpdateTask[]{
		new MUTaskCheckState(),
		new MUTaskCheckQue(),
		new MUTaskCheckFps(),
		new MUTaskCallGC()
	};
	public static readonly int tryloop_max_try = 0;
	
	#region --- StringTable ---
	
	/// <summary>
	/// Formatted with a percentage: 42 gives Download ...42%.
	/// </summary>
	public static readonly string download_progress_format = "Download ...{0}%";
	
	public static readonly string defaultbundle_effect = "Prefabs_Effect_mm_Default";
	#endregion
	
	#region --- json/xml_path ---
	/// <summary>
	/// These three strings are also the keys of AttatchActions, so changing one changes which key
	/// maps to its loader type.
	/// </summary>
	public static readonly string scene = ":LoadScenes";
	public static readonly string prefab = ":LoadPrefabs";
	public static readonly string xml = ":LoadXMLs";
	
	//コマンドを探すために使用。"...:{0}"
	public static readonly string panelname_common = "Common";
	
	//コマンドについているロケーション用検索語
	public static readonly string locationroot = "/*";
	
	
	//アクションをつけるための機能。長くなってきたら別クラスに分けよう
	public static bool AttatchActionsUse = false;
	/// <summary>
	/// Maps each key string to LoadScenes, LoadPrefabs or LoadXMLs; AttatchActionsUse, which sits
	/// beside it, defaults to false.
	/// </summary>
	public static Dictionary<string, Type> AttatchActions = new Dictionary<string, Type>(){
		{scene, typeof(LoadScenes)},
		{prefab,typeof(LoadPrefabs)},
		{xml,	typeof(LoadXMLs)}
	};
	#endregion
	
	#region --- ScreenSettings ---
	//XmlData ScreenSize に読み込ませるデータのメインキー
	public Setting_ScreenSize setting_ScreenSize;
	//画質の更新がかかる周期
	public static readonly float sync_screen_size_interval = 0.1f;
	//画面をずらす時間
	public static readonly Vector3 ticker_speed = Vector3.right * 0.01f * -1;
	/// <summary>
	/// ticker_speed above works out to (-0.01, 0, 0), a step of 0.01 toward negative x.
	/// </summary>
	public static readonly float ticker_time = 0.01f;
	public static readonly int ticker_repeat = 1;
	public static readonly float ticker_repeat_wait = 1f;
	public static readonly float ticker_start_wait = 0.75f;
	#endregion
	
	#region --- ResourceRun ---
	#endregion
	
	
	#region --- GameSettings ---
	/// <summary>
	/// Cache size kept in memory, in megabytes, default 10; read through the static
	/// keepMemorysizeMB.
	/// </summary>
	[SerializeField]
	private int _keepMemorysizeMB = 10;

	[SerializeField]
	private float _loadprefabMaxFrametime_re = 10;		//これ以下にならないように実行タイムを抑える

	/// <summary>
	/// Read through check_fps_interval, check_state_interval and check_gc_interval, which return 0
	/// when there is no instance.
	/// </summary>
	[SerializeField]
	private float _check_fps_interval = 0.5f;
	
	[SerializeField]
	private float _check_state_interval = 0.1f;
	
	[SerializeField]
	private float _check_gc_interval = 2.0f;

	[SerializeField]
	private float _screenfilter_time = 0.2f;
	
	/// <summary>
	/// Read through the static loader_remove_latetime, which needs instance.
	/// </summary>
	[SerializeField]
	private float _loader_remove_latetime = 0.2f;
	
	public float DOWNLOAD_TIPS_INTERVAL = 4.0f;
	
	public int RaidNewsInterval = 600;
	public float BannerReloadInterval = 600f;
	public float GachaReloadInterval = 60f;
	public static float loader_sequence_check_interval = 0.5f;
	public static int ACCESS_CACHE_USE_MAX = 2;
	
	/// <summary>
	/// True exactly while LoadBase.isLoading() returns true.
	/// </summary>
	public static bool isNotGCollect{
		get{
			return LoadBase.isLoading();
		}
	}
	
	/// <summary>
	/// keepMemorysizeMBはキャッシュ内保持量で、デフォルトは10MB。
	/// </summary>
	public static int keepMemorysizeMB{
		get{
			return instance._keepMemorysizeMB;
		}
	}
	
	/// <summary>
	/// Returns the serialized _loadprefabMaxFrametime_re, default 10, through instance.
	/// </summary>
	public static float loadprefabMaxFrametime{
		get{
			return instance._loadprefabMaxFrametime_re;
		}
	}
	#endregion
	
	#region --- HierarchyPrefab ---
	/// <summary>
	/// Both return null when OnBoot.instance is null or destroyed, using Unity's implicit bool
	/// check on the object.
	/// </summary>
	public GameObject ApplicationAwakePrefab{
		get{
			return OnBoot.instance ? OnBoot.instance.ApplicationAwakePrefab : null;
		}
	}
	
	public GameObject ApplicationThreadObject{
		get{
			return OnBoot.instance ? OnBoot.instance.ApplicationThreadObject : null;
		}
	}
	#endregion
	
	#region --- debug defines
	/// <summary>
	/// デバッグの頻度を調整するもの
	/// </summary>
	public static float check_fps_interval{
		// Falls back to 0 when there is no instance instead of dereferencing it, unlike
		// screenfilter_time and most other static getters in this class.
		get{
			return instance != null ? instance._check_fps_interval : 0f;
		}
	}
	public static float check_state_interval{
		get{
			return instance != null ? instance._check_state_interval : 0f;
		}
	}
	public static float check_gc_interval{
		get{
			return instance != null ? instance._check_gc_interval : 0f;
		}
	}
	#endregion
	
	/// <summary>
	/// Needs OnBoot to exist, because instance is dereferenced directly.
	/// </summary>
	public static float screenfilter_time{
		get{
			return instance._screenfilter_time;
		}
	}
	
	public static float loader_remove_latetime{
		get{
			return instance._loader_remove_latetime;
		}
	}
	
	/// <summary>
	/// The single access point for the settings object, which lives on OnBoot. The result is null
	/// when OnBoot.instance is null or destroyed.
	/// </summary>
	public static LoaderSetting instance{
		get{
			return OnBoot.instance ? OnBoot.instance.loadersetting : null;
		}
	}
	
	#region --- screensetting ---
	
	/// <summary>
	/// The screen getters forward to setting_ScreenSize, which must be assigned.
	/// </summary>
	public bool screen_debuging{
		get{
			return setting_ScreenSize.screen_debuging;
		}
	}
	
	public UIRoot.Scaling screen_scalingStyle{
		get{
			return setting_ScreenSize.screen_scalingStyle;
		}
	}
	
	public int screen_manualHeight{
		get{
			return setting_ScreenSize.screen_manualHeight;
		}
	}
	
	public int screen_manualWidth{
		get{
			return setting_ScreenSize.screen_manualWidth;
		}
	}
	#endregion
	
	
	#region --- assetbundlecontetns filename ---
	public AssetBundleContentsStrings assetBundleContentsStrings;
	
	/// <summary>
	/// Static forwards into assetBundleContentsStrings on instance; instance and that object must
	/// both be non-null when read.
	/// </summary>
	public static string assetbundle_content_major_version{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_major_version;
		}
	}
	
	public static string assetbundle_content_cache_key{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_cache_key;
		}
	}
	
	public static string assetbundle_content_preloadid{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_preloadid;
		}
	}
	
	public static string assetbundle_content_builtinid{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_builtinid;
		}
	}
	
	public static string assetbundle_content_tutorialid{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_tutorialid;
		}
	}
	
	public static string assetbundle_content_id{
		get{
			return instance.assetBundleContentsStrings.assetbundle_content_id;
		}
	}
	
	public static string assetbundle_node{
		get{
			return instance.assetBundleContentsStrings.assetbundle_node;
		}
	}
	#endregion
	
	#region --- AssetBundleLoader ---
	/// <summary>
	/// Inspector settings object behind the ASSETBUNDLE_* and USING_* properties that follow; each
	/// of them reads one of its fields.
	/// </summary>
	public Setting_AssetBundleLoad setting_AssetBundleLoad;
	
	public bool ASSETBUNDLE_KEEP_CACHEFILE{
		get{
			return setting_AssetBundleLoad.KEEP_CACHEFILE;
		}
	}
	
	public bool ASSETBUNDLE_KEEP_NOCACHEFILE{
		get{
			return setting_AssetBundleLoad.KEEP_NOCACHEFILE;
		}
	}
	
	public float ASSETBUNDLE_DELETE_TIME{
		get{
			return setting_AssetBundleLoad.ASSETBUNDLE_DELETE_TIME;
		}
	}
	
	public float ASSETBUNDLE_CHECK_INTERVALTIME{
		get{
			return setting_AssetBundleLoad.ASSETBUNDLE_CHECK_INTERVALTIME;
		}
	}
	
	public LoadAssetBundle.CreateFrom USING_ASSETBUNDLE_CREATEFROMTYPE{
		get{
			return setting_AssetBundleLoad.USING_ASSETBUNDLE_CREATEFROMTYPE;
		}
	}
	
	public bool USING_ASSETBUNDLE_DLFROM_WWW{
		get{
			return setting_AssetBundleLoad.USING_DLFROM_WWW;
		}
	}
	
	public bool USING_ASSETBUNDLE_OPENFROM_WWW{
		get{
			return setting_AssetBundleLoad.USING_OPENFROM_WWW;
		}
	}
	
	public AssetBundleDownloadTiming ASSETBUNDLE_DOWNLOAD_TIMING{
		get{
			return setting_AssetBundleLoad.ASSETBUNDLE_DOWNLOAD_TIMING;
		}
	}
	
	public bool ASSETBUNDLE_isLoginAtReady{
		get{
			return setting_AssetBundleLoad.isLoginAtReady;
		}
	}
	
	public bool USE_HASH_OF_FILEPATH{
		get{
			return setting_AssetBundleLoad.USE_HASH_OF_FILEPATH;
		}
	}
	
	public bool ASSETBUNDLE_USE_BACKGROUNDLOAD_ONBOOT{
		get{
			return setting_AssetBundleLoad.USE_BACKGROUNDLOAD_ONBOOT;
		}
	}
	
	public bool USING_ONETIME_CACHECLEAR{
		get{
			return setting_AssetBundleLoad.USING_ONETIME_CACHECLEAR;
		}
	}
	public float ClearWwwAssetCacheTime{
		get{
			return setting_AssetBundleLoad.ClearWwwAssetCacheTime;
		}
	}
	
	public int AssetBundleOnErrorRetry{
		get{
			return setting_AssetBundleLoad.AssetBundleOnErrorRetry;
		}
	}
	
	public ThreadPriority ASSETBUNDLE_PRIORITY_OF_WWW{
		get{
			return setting_AssetBundleLoad.PRIORITY_OF_WWW;
		}
	}
	
	public ThreadPriority ASSETBUNDLE_PRIORITY_OF_LOCAL{
		get{
			return setting_AssetBundleLoad.PRIORITY_OF_LOCAL;
		}
	}
	
	public ThreadPriority ASSETBUNDLE_PRIORITY_OF_CLEAR{
		get{
			return setting_AssetBundleLoad.PRIORITY_OF_CLEAR;
		}
	}
	
	/// <summary>
	/// The getter returns false outside debug builds whatever the stored flag, while the setter
	/// stores the value in every build.
	/// </summary>
	public bool USE_ASSETBUNDLE_DOWNLOAD_MONITOR{
		get{
			return Debug.isDebugBuild && setting_AssetBundleLoad.USE_DOWNLOAD_MONITOR;
		}
		set{
			setting_AssetBundleLoad.USE_DOWNLOAD_MONITOR = value;
		}
	}
	
	/// <summary>
	/// Returns string.Empty instead of throwing when instance is missing or its
	/// setting_AssetBundleLoad is null. It reads through instance, not this object.
	/// </summary>
	public string Builtin_Encryptkey{
		get{
			return instance && instance.setting_AssetBundleLoad != null
				? instance.setting_AssetBundleLoad.Builtin_Encryptkey
				: string.Empty;
		}
	}
		
	public string Builtin_Encryptnode{
		get{
			return instance && instance.setting_AssetBundleLoad != null
				? instance.setting_AssetBundleLoad.Builtin_Encryptnode
				: string.Empty;
		}
	}
	#endregion
	#region --- AssetBundleFilename ---
	/// <summary>
	/// The filename getters below forward to setting_AssetBundleFilename on instance.
	/// </summary>
	public Setting_AssetBundleFilename setting_AssetBundleFilename;
	
	/// <summary>
	/// AssetBundleに含まれるファイルのファイル名辞書
	/// ファイル名に使用するシンボルはアルファベットの全て大文字とアンダースコア（_）のみ厳守
	/// 先頭と末尾をアンダースコアで囲うことは禁止
	/// 
	/// 例　hogeは使用可能。Hogeは禁止 ＿hogeは禁止。
	/// </summary>
	public static string battleicon_asset{
		get{
			return	instance.setting_AssetBundleFilename.battleicon_asset;
		}
	}
	
	public static string battleiconatlas_asset{
		get{
			return	instance.setting_AssetBundleFilename.battleiconatlas_asset;
		}
	}
	
	public static string bg_asset{
		get{
			return	instance.setting_AssetBundleFilename.bg_asset;
		}
	}
	
	public static string collider_asset{
		get{
			return	instance.setting_AssetBundleFilename.collider_asset;
		}
	}
	
	public static string cutin_asset{
		get{
			return	instance.setting_AssetBundleFilename.cutin_asset;
		}
	}
	
	public static string effect_asset{
		get{
			return	instance.setting_AssetBundleFilename.effect_asset;
		}
	}
	
	public static string sound_asset_preload{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_preload;
		}
	}
	
	public static string sound_asset_se{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_se;
		}
	}
	
	public static string sound_asset_bgm{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_bgm;
		}
	}
	
	public static string sound_asset_voice{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_voice;
		}
	}
	
	public static string sound_asset_character_voice{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_character_voice;
		}
	}
	
	public static string sound_asset_se_defaultclip{
		get{
			return	instance.setting_AssetBundleFilename.sound_asset_se_defaultclip;
		}
	}
	#endregion
	#region -- NGUI Setting --
	public Setting_NguiParameter setting_NguiParameter;
	
	/// <summary>
	/// The NGUI values are read from instance.setting_NguiParameter, not from this object's own
	/// field.
	/// </summary>
	public bool NGUI_Default_WidgetAreStatic{
		get{
			return instance.setting_NguiParameter.NGUI_Default_WidgetAreStatic;
		}
	}
	
	public bool Ngui_allowMultiTouch{
		get{
			return instance.setting_NguiParameter.Ngui_allowMultiTouch;
		}
	}
	
	public int Ngui_Interval_OnHover{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_OnHover;
		}
	}
	
	public int Ngui_Interval_OnPress{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_OnPress;
		}
	}
	
	public int Ngui_Interval_OnSelect{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_OnSelect;
		}
	}
	
	public int Ngui_Interval_OnClick{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_OnClick;
		}
	}
	
	public int Ngui_Interval_OnDoubleClick{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_OnDoubleClick;
		}
	}
	
	public int Ngui_Interval_Long_OnHover{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_Long_OnHover;
		}
	}
	
	public int Ngui_Interval_Long_OnClick{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_Long_OnClick;
		}
	}
	
	public int Ngui_Interval_Long_OnLongPress{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_Long_OnLongPress;
		}
	}
	
	public int Ngui_Interval_Long_OnDrag{
		get{
			return instance.setting_NguiParameter.Ngui_Interval_Long_OnDrag;
		}
	}
	
	public float Ngui_UIPanel_FadeTime{
		get{
			return instance.setting_NguiParameter.UIPanel_FadeTime;
		}
	}
	#endregion
	#region --- LogActivity ---
	public Setting_LogActivity setting_LogActivity;
	
	/// <summary>
	/// Static list of LoggerType values, taken from instance.setting_LogActivity.
	/// </summary>
	public static List<LoggerType> LogAvtivity{
		get{
			return instance.setting_LogActivity.LogAvtivity;
		}
	}
	#endregion
	#region --- Debugging_Flags ---
	public Setting_Debug_Flags setting_Debug_Flags;
	
	/// <summary>
	/// Each debug flag here is combined with Debug.isDebugBuild, so it reads false outside debug
	/// builds regardless of setting_Debug_Flags.
	/// </summary>
	public bool Debug_Api_Custom_Use{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Api_Custom_Use;
		}
	}
	
	public bool Debug_Excep_GetResourceDownloadSignedUrl{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Excep_GetResourceDownloadSignedUrl;
		}
	}
	
	public bool Debug_Excep_AssetBundleList{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Excep_AssetBundleList;
		}
	}
	
	public bool Debug_Excep_AssetBundle_Cache{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Excep_AssetBundle_Cache;
		}
	}
	
	public bool Debug_Excep_FACTORYPREFAB{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Excep_FACTORYPREFAB;
		}
	}

	public bool Debug_Accept_AssetBundle_Error{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Accept_AssetBundle_Error;
		}
	}

	/// <summary>
	/// Returns string.Empty outside debug builds.
	/// </summary>
	public string Debug_Lobby_Awakestate{
		get{
			return Debug.isDebugBuild
				? instance.setting_Debug_Flags.Debug_Lobby_Awakestate
				: string.Empty;
		}
	}

	public bool Debug_Use_Lobby_Awakestate{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Use_Lobby_Awakestate;
		}
	}
	
	/// <summary>
	/// Reads 0 outside debug builds; the setter stores into the serialized field in every build.
	/// </summary>
	public int Debug_LoadPrefab_Level{
		get{
			return Debug.isDebugBuild
				? _Debug_LoadPrefab_Level
				: 0;
		}
		set{
			_Debug_LoadPrefab_Level = value;
		}
	}
	
	[SerializeField]
	private int _Debug_LoadPrefab_Level;
	
	public bool Debug_Use_DummyBattleStage{
		get{
			return Debug.isDebugBuild && instance.setting_Debug_Flags.Debug_Use_DummyBattleStage;
		}
		// The setter writes to instance's flags object, not through this object's own field.
		set{
			instance.setting_Debug_Flags.Debug_Use_DummyBattleStage = value;
		}
	}
	
	/// <summary>
	/// Plain fields with no debug-build check, unlike the properties above.
	/// </summary>
	public bool Debug_LoadStreaming;
	public bool Debug_LoadStreaming_LargeString;
	public LoadStreaming_Exclusion_Type Debug_LoadStreaming_Filter;
	#endregion
	#region --- set in inspector ---
	public GraphicPerformanceSetting[] graphicPerformanceSettings;//green medium high
	
	/// <summary>
	/// Always returns element 1, so graphicPerformanceSettings needs at least two entries.
	/// </summary>
	public GraphicPerformanceSetting graphicPerformanceSetting{
		get{
			return	graphicPerformanceSettings[1];
		}
	}
	
	public string info_graphicPerform = "Platforms ...0: WebPlayer, 1: Android, 2: iPhone }";
	
	public UnityEngine.Vector3 ScreenResolutionTimeSetting;
	public Dialogsetting dialogsetting;
	#endregion
	
	#region --- PlayerSetting ---
	public List<ScreenResolution.Setting> ScreenResolutionSettings = new List<ScreenResolution.Setting>();
	
	#endregion
	
	public static bool SkipBootFrame;
	
	#region --- PlayerSettings ---
	#endregion
	
	#region --- unused now ---
	
	public static bool SET_USE_ACCOUNT_MEMORY;
	
	#region -- UI Setting --
	#endregion
	#region --- CollisionMonitor ---
	public bool USE_COLLIGION_MONITOR;
	#endregion
	#endregion
}
