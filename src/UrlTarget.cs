/*
 * A MonoBehaviour holding server environment settings: a list of UrlSetting environments, a list
 * of build settings and a runtime ApiRunningSetting. Init picks the current environment, either
 * the first entry or the one whose name equals ApiTargetName, then copies its ApiAdress into Api.
 * Properties backed by apiRunningSetting can be read and written, while AssetBudle, S3, Webview,
 * CLIENT_VERSION, isRelease, CurrentName and PlayerSetting only read the chosen UrlSetting. Those
 * read-only ones need Init to have run, since current is null until then. LoaderSetting_Method
 * reaches this object through OnBoot.instance.urltarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class UrlTarget : MonoBehaviour
{
	/// <summary>
	/// NonSerialized keeps Revision out of saved scene and prefab data, so it holds only a value
	/// set at runtime.
	/// </summary>
	[System.NonSerialized]
	public string Revision;
	
	/// <summary>
	/// シリーズパッケージ用の設定
	/// </summary>
	[System.Serializable]
	public class ApiRunningSetting
	{
		// サーバーからBundleをダウンロードしBundleを利用するか
		public bool isAssetBundleFromServer;
		// サーバーからBundleをダウンロードの際S3かサーバーかの識別用フラグ
		public bool isAssetBundleURLOfSigned;

	
		public string Api;
		public string ApiEndPoint;

		public string BUNDLE_MAJOR_VERSION;
		public string BUNDLE_CACHE_KEY;

		public string BuildSettingName;
		public string ApiTargetName;
	}
	/// <summary>
	/// Holds the values that change while running, and the wrapper properties below read and write
	/// these fields.
	/// </summary>
	public ApiRunningSetting apiRunningSetting = new ApiRunningSetting();

	public Buildoptions buildoptions = new Buildoptions();

	public string webview_string = "/index.php?api=WebView&space_id=";
	/// <summary>
	/// {0} placeholders take the app identifier through string.Format.
	/// </summary>
	public string VERSIONUP_URL_ANDROID = "market://details?id={0}";
	public string VERSIONUP_URL_IPHONE = "itms://itunes.com/apps/{0}";

	public string BuildSettingName
	{
		get { return apiRunningSetting.BuildSettingName; }
		set { apiRunningSetting.BuildSettingName = value; }
	}
	public string ApiTargetName
	{
		get { return apiRunningSetting.ApiTargetName; }
		set { apiRunningSetting.ApiTargetName = value; }
	}

	/// <summary>
	/// サーバーからBundleをダウンロードしBundleを利用するか
	/// </summary>
	/// <value>If this is true AssetBundleFromServer.</value>
	public bool isAssetBundleFromServer
	{
		get { return apiRunningSetting.isAssetBundleFromServer; }
		set { apiRunningSetting.isAssetBundleFromServer = value; }
	}
	/// <summary>
	/// サーバーからBundleをダウンロードの際S3かサーバーかの識別用フラグ
	/// </summary>
	/// <value>If this is true AssetBundle URL of signed.</value>
	public bool isAssetBundleURLOfSigned
	{
		get { return apiRunningSetting.isAssetBundleURLOfSigned; }
		set { apiRunningSetting.isAssetBundleURLOfSigned = value; }
	}
	/// <summary>
	/// サーバー用のパラメータ
	/// </summary>
	public string Api
	{
		get { return apiRunningSetting.Api; }
		set { apiRunningSetting.Api = value; }
	}
	public string ApiEndPoint
	{
		get { return apiRunningSetting.ApiEndPoint; }
		set { apiRunningSetting.ApiEndPoint = value; }
	}
	
	public string AssetBudle
	{
		// current is null before Init, so reading this, or any other current-backed property,
		// throws NullReferenceException.
		get { return current.AssetBudle; }
	}
	public string S3
	{
		get { return current.S3; }
	}
	public string Webview
	{
		get { return current.Webview; }
	}
	public string CLIENT_VERSION
	{
		get { return current.CLIENT_VERSION; }
	}
	public bool isRelease
	{
		get { return current.isRelease; }
	}
	public string CurrentName
	{
		get { return current.name; }
	}
	public PlayerSettingCustomizse PlayerSetting
	{
		get { return current.playersetting; }
	}

	public string BUNDLE_MAJOR_VERSION
	{
		get { return apiRunningSetting.BUNDLE_MAJOR_VERSION;  }
		set
		{
			apiRunningSetting.BUNDLE_MAJOR_VERSION = value;
		}
	}
	public string BUNDLE_CACHE_KEY
	{
		get { return apiRunningSetting.BUNDLE_CACHE_KEY; }
		set
		{
			apiRunningSetting.BUNDLE_CACHE_KEY = value;;
		}
	}

	/// <summary>
	/// Private and without SerializeField, so Unity does not save it; only Init sets it.
	/// </summary>
	private UrlSetting  current; 


	[System.Serializable]
	public class UrlSetting
	{
		public string name = "Develop";
		public string CLIENT_VERSION = "1.00.00";

		public Color editorColor = Color.white;
		public string AssetBudle;
		public string ApiAdress;

		public string Webview;

		public string S3;
		public string Intermediate;

		public bool isRelease;

		public PlayerSettingCustomizse playersetting;
	}


	[System.Serializable]
	public class BuildSetting
	{
		public string name;
		public string APP_ID;
		public string bundleIdentifier;

		public string bundleVersion;
		public string ShortbundleVersion;
		public int bundleVersionCode = 1;
		//iOS限定
		public bool iOS_build_64bit;
		/// <summary>
		/// Gives 1 when iOS_build_64bit is set, else 0.
		/// </summary>
		public int iOS_ScriptingBackend
		{
			get
			{
				return iOS_build_64bit ? 1 : 0;
			}
		}
		public enum iOSTargetOSVersion
		{
			iOS_4_0 = 10, // 4.0
			iOS_4_1 = 12, // 4.1
			iOS_4_2 = 14, // 4.2
			iOS_4_3 = 16, // 4.3
			iOS_5_0 = 18, // 5.0
			iOS_5_1 = 20, // 5.1
			iOS_6_0 = 22, // 6.0
			iOS_7_0 = 24, // 7.0
			iOS_7_1 = 26, // 7.1
			iOS_8_0 = 28, // 8.0
			iOS_8_1 = 30, // 8.1  
			Unknown = 999

		}
		public iOSTargetOSVersion iOS_deploymenttarget;
		public int iOS_Architecture
		{
			get
			{
				// Gives 2 when iOS_build_64bit is set, else 0.
				return iOS_build_64bit ? 2 : 0;
			}
		}

		public enum TargetResolution
		{
			Native = 0, // デバイスのネイティブ解像度
			ResolutionAutoPerformance = 3, // アスペクト比を保ったまま、パフォーマンスモードで自動選択
			ResolutionAutoQuality = 4, // アスペクト比を保ったまま、クオリティモードで自動選択
			Resolution320p = 5, // 320pの解像度にする
			Resolution640p = 6, // 640pの解像度にする
			Resolution768p = 7, // 768pの解像度にする
		}
		public TargetResolution iOS_TargetResolution;

		//デバッグ用かどうか
		//iOSのプロビジョニング参照先を変える　他はアプリのデバッグフラグを外すかどうかに使うかも
		//Unityのデバックフラグの変更 つまりマルチスレッド動作などの制御
		public bool development;

		// Growth-pushの環境の変更
		public int server;
		public GrowthPush.Environment environment;

		//ダウンロードに関するフラグ
		public bool USE_ASSETBUNDLE_DOWNLOAD_MONITOR;


		public bool DebugLogManager;
		public bool DebugLogExceptionView;

		// Androidの設定からバージョンとバンドル名を生成するかどうか
		public bool AutoBundleVersion;

		// サーバーからBundleをダウンロードしBundleを利用するか
		public bool isAssetBundleFromServer;
		// サーバーからBundleをダウンロードの際S3かサーバーかの識別用フラグ
		public bool isAssetBundleURLOfSigned;

		// グランドポチュンの起動切り替え
		public bool USE_GARRIREX_KTID;

		//0 すべて (リリースでは使わない)
		//1 memory
		//2 load
		//3 prefab
		//4 error (常時実装)
		//5 debug (常時実装)
		public int Debug_LoadPrefab_Level;

		public BuildSetting Clone()
		{
			// MemberwiseClone makes a shallow copy, so any reference-typed field is shared with
			// the original.
			return MemberwiseClone() as BuildSetting;
		}

		public string Current_AssetBundleList_NameString
		{
			get
			{
				// Cuts at the first "@": "prod@2" gives "prod", and a name with no "@" comes back
				// whole; a null name throws.
				int rindex = name.IndexOf("@");
				return rindex < 0 ? name : name.Substring(0, rindex);
			}
		}
	}

	[System.Serializable]
	public class PlayerSettingCustomizse{
		public bool IsEnableSSLRootCheck;
		//GameID
		public int GAME_ID = 1;
		
		//API用
		public string SERVER_URL = "*.game-net.example";
		//暗号化キー
		public bool IsEnableSSLCheck = true;
		public string cryptKey = "YOUR_CRYPT_KEY";	//サーバーからデータを取得するための鍵
		public string cryptSSLKey = "YOUR_CRYPT_SSL_KEY";	//通信以外のキー
		
		public string code = "YOUR_CODE";
		public string sslcode = "YOUR_SSL_CODE";
		
	}

	[System.Serializable]
	public class Buildoptions
	{
		public string exportpath = "Build/export_rev{0}";
		public string targetscenes = "Assets/Scenes/Bootstrap.unity";
		/// <summary>
		/// Starts empty rather than null.
		/// </summary>
		public List<string> assetbundlelist_localnames = new List<string>();
		public List<MergeTarget> assetbundlelist_mergeTarget = new List<MergeTarget>();
	}

	[System.Serializable]
	public class MergeTarget
	{
		public string name;
		public bool enable = true;
	}

	// 選べるenview先 | api通信先
	public List<UrlSetting> urlSetting = new List<UrlSetting>();

	// リリースAPIのセットを複数設定可能
	public List<UrlTarget.BuildSetting> buildSettings = new List<UrlTarget.BuildSetting>();


	public void Init()
	{
		//有効なUrlを取ってきて固定する　Instance利用時にアクセスできるため
		if (urlSetting.Count > 0)
		{
			// The first entry is the fallback when no name matches below.
			current = urlSetting[0];
		}
		else
		{
			// With an empty list, current keeps its previous value.
			Debug.LogError("UrlTarget Missing!");
		}
		if (!string.IsNullOrEmpty(ApiTargetName))
		{
			foreach (var i in urlSetting)
			{
				// Matching uses string ==, an exact ordinal compare, and the first matching entry
				// wins.
				if (ApiTargetName == i.name)
				{
					current = i;
					break;
				}
			}
		}

		// Api is overwritten on every Init, so any Api value set before Init is replaced by the
		// chosen environment's ApiAdress.
		Api = current.ApiAdress;
	}
}
