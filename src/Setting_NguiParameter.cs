/*
 * Groups of inspector-serialized settings: NGUI input intervals and fade time, debug switches,
 * asset bundle loading and caching, screen size, the list of logged event types, update-task
 * logging toggles, bundle content key strings and dialog limits. They are plain data. The only
 * computed members are Debug_Lobby_Awakestate, Debug_Use_Lobby_Awakestate and isLoginAtReady,
 * which read the enum fields beside them.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class Setting_NguiParameter
{
	
	//Nguiを設定関連

	public bool NGUI_Default_WidgetAreStatic;
	/// <summary>
	/// Interval fields without an initializer start at 0 unless set in the inspector.
	/// </summary>
	public int Ngui_Interval_OnHover;
	public int Ngui_Interval_OnPress;
	public int Ngui_Interval_OnSelect;
	public int Ngui_Interval_OnDoubleClick;
	public int Ngui_Interval_Long_OnHover;
	public int Ngui_Interval_Long_OnLongPress;
	public int Ngui_Interval_Long_OnDrag;
	public bool Ngui_allowMultiTouch;

	public int Ngui_Interval_OnClick = 5; // どのフレーム間隔おきにタップを受けるか。デフォルトは５
	public int Ngui_Interval_Long_OnClick = 5; // ロングタップは何フレームに一回送るか
	
	//Ngui コンポーネント　Panelのフェードアウト時間
	public float UIPanel_FadeTime = 0.3f;
}
[System.Serializable]
public class Setting_Debug_Flags
{

	// Api指定で見れるモードを使うかどうか
	public bool Debug_Api_Custom_Use;

	public bool Debug_Excep_GetResourceDownloadSignedUrl;
	public bool Debug_Excep_AssetBundleList;
	
	// AssetBundleを展開するときにキャッシュへのアクセスを模擬する。 ロード時間と特にアンロード時間を再現する
	public bool Debug_Excep_AssetBundle_Cache;
	
	public bool Debug_Excep_FACTORYPREFAB;
	
	// AssetBundleのロード時はエラーを承認する　(サーバーエラー回避)
	public bool Debug_Accept_AssetBundle_Error;
	
	
    /// <summary>
    /// Member names are returned as strings by Debug_Lobby_Awakestate, so renaming a member changes
    /// the state name it gives back.
    /// </summary>
    public enum Awakestates
    {
		none,
		LLState_Lobby_Home,
		LLState_Lobby_Dungeon,
		LLState_Lobby_Friend,
		LLState_Lobby_Gasha,
		LLState_Lobby_Monster,
		LLState_Lobby_Shop,
		LLState_Lobby_Other,
		LLState_Purchase,
		LLState_Lobby_DungeonDaily,
		LLState_Lobby_DungeonKourin,
		LLState_Lobby_DungeonRaidTop,
	}
	
	public Awakestates debug_Lobby_Awakestate_enum;
	/// <summary>
	/// Gives the member name, for example LLState_Lobby_Shop gives "LLState_Lobby_Shop", and null
	/// for none.
	/// </summary>
	public string Debug_Lobby_Awakestate{
		get{
			if(debug_Lobby_Awakestate_enum == Awakestates.none){
				return null;
			}
			return debug_Lobby_Awakestate_enum.ToString();
		}
	}
	/// <summary>
	/// True exactly when Debug_Lobby_Awakestate returns a non-null name.
	/// </summary>
	public bool Debug_Use_Lobby_Awakestate{
		get{
			return (debug_Lobby_Awakestate_enum != Awakestates.none);
		}
	}
	
	// 一部コンテンツの実装されているがサーバーと疎通していないデバッグ目的のコンテンツを有効化する
	public bool Debug_Use_DummyBattleStage;
}


[System.Serializable]
public class Setting_AssetBundleLoad
{
	
	public bool KEEP_NOCACHEFILE;
	//AssetBundleのキャッシュを利用するかどうか
	public bool KEEP_CACHEFILE = true;
	public LoaderSetting.AssetBundleDownloadTiming ASSETBUNDLE_DOWNLOAD_TIMING;
	
	// アセットバンドルの削除時間
	public float ASSETBUNDLE_DELETE_TIME = 5.0f;
	
	// アセットバンドルのチェックを行う時間
	public float ASSETBUNDLE_CHECK_INTERVALTIME = 10.0f * 60;
	

    public enum FILE_SWITCH
    {
        None,
        Character,
        Resource,
    };
	public FILE_SWITCH FILE_SWITCH_AT_CHARA = FILE_SWITCH.None;
	
    public enum FILE_SWITCH_BGM
    {
        None,
        Resource,
    };
	public FILE_SWITCH_BGM FILE_SWITCH_AT_BGM = FILE_SWITCH_BGM.None;


	//バックグラウンドダウンロードで起動する時間を開く
	public bool USE_BACKGROUNDLOAD_ONBOOT = false;
	
	// チュートリアル時ダウンロードをしないようにする
	public bool TUTORIAL_ISNOT_DL_FLAG;
	
	/// <summary>
	/// Defaults to the WWW way of creating bundles; the two bools below also start true.
	/// </summary>
	public LoadAssetBundle.CreateFrom USING_ASSETBUNDLE_CREATEFROMTYPE = LoadAssetBundle.CreateFrom.WWW;
	
	public bool USING_DLFROM_WWW = true;
	public bool USING_OPENFROM_WWW = true;
	
	// ファイルパスをstring.GetHasCodeする
	public bool USE_HASH_OF_FILEPATH = true;
	
	// クリアシークエンスの時アセットバンドルを消す
	// トップ画面に戻ると自動クリアをすればいいと思うけれどキャッシュを開放し忘れるときがある。
	// ゆゆしき事態になったら作り直して補完を入れる作業をやめる。
	public bool USING_ONETIME_CACHECLEAR;
	
	//上の時間だけクリアに掛かる
	public float ClearWwwAssetCacheTime;
	
	public bool USE_DOWNLOAD_MONITOR;
	
	public ThreadPriority PRIORITY_OF_WWW = ThreadPriority.Low;
	public ThreadPriority PRIORITY_OF_LOCAL;
	public ThreadPriority PRIORITY_OF_CLEAR;
	
	/// <summary>
	/// Field initializers still run before this empty constructor, so the defaults above apply.
	/// </summary>
	public Setting_AssetBundleLoad(){}
	
	public bool isLoginAtReady{
		get{
			// True only for the LoginAtReady timing; any other ASSETBUNDLE_DOWNLOAD_TIMING gives
			// false.
			return (ASSETBUNDLE_DOWNLOAD_TIMING == LoaderSetting.AssetBundleDownloadTiming.LoginAtReady);
		}
	}
	public bool KEEPLINK_NOTUNLOAD = true;
	/// <summary>
	/// Starts at 5.
	/// </summary>
	public int AssetBundleOnErrorRetry = 5;
	public float gaugespeed = 0.1f;
	
	
	public string Builtin_Encryptkey;
	public string Builtin_Encryptnode;
}
[System.Serializable]
public class Setting_ScreenSize
{
	//古いシリーズはSetResolutionは無視 青空使わないけど
	
	//画面サイズの変更
	public bool screen_debuging;
	public UIRoot.Scaling screen_scalingStyle;
	/// <summary>
	/// NGUI root height; ActioinsOfVALVORIA_es1416 copies it to both minimumHeight and maximumHeight of
	/// every loaded UIRoot.
	/// </summary>
	public int screen_manualHeight = 720;
	public int screen_manualWidth = 1280;
}
[System.Serializable]
public class Setting_LogActivity
{
	/// <summary>
	/// The constructor puts 13 logger types in the default list, covering session, error, click,
	/// state and save events.
	/// </summary>
	public Setting_LogActivity(){
		LogAvtivity = new List<LoaderSetting.LoggerType>(){
			LoaderSetting.LoggerType.LOGIN,
			LoaderSetting.LoggerType.LOGOUT,
			LoaderSetting.LoggerType.QUIT,
			
			LoaderSetting.LoggerType.RESULTCODE,
			
			LoaderSetting.LoggerType.ERROR,
			LoaderSetting.LoggerType.WARNING,
			LoaderSetting.LoggerType.LOG,
			LoaderSetting.LoggerType.RECOVERACTION,
			
			
			LoaderSetting.LoggerType.ONCLICK,
			LoaderSetting.LoggerType.ONDOUBLECLICK,
			
			LoaderSetting.LoggerType.CHANGESTATE,
			LoaderSetting.LoggerType.TUTORIAL,
			
			LoaderSetting.LoggerType.BROKEN_SAVE,
		};
	}
	
	public List<LoaderSetting.LoggerType> LogAvtivity;
	
}
[System.Serializable]
public class IMainframeUpdateTaskSetting
{
	//ログ出力を行うか
	public bool FrameRate = true;
	public bool MemoryInfo = true;
	public bool DiskInfo = false;
	public bool LoadingMessage = false;
}

[System.Serializable]
public class AssetBundleContentsStrings
{
	
	/// <summary>
	/// Key strings read from bundle list content; changing one here changes which entry is looked
	/// up.
	/// </summary>
	public string assetbundle_content_major_version = "Bundle_Major_Version";
	public string assetbundle_content_cache_key = "CacheKey";
	public string assetbundle_content_preloadid = "Preload";
	public string assetbundle_content_builtinid = "Builtin";
	
	public string assetbundle_content_tutorialid = "Tutorial";
	public string assetbundle_content_id = "Default";
	
	public string assetbundle_node = "item";
}
[System.Serializable]
public class Dialogsetting
{
	/// <summary>
	/// Defaults: border 20 and 4 lines.
	/// </summary>
	public int largemessage_border = 20;
	public int largemessage_lines = 4;
}
