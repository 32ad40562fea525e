/*
 * Manages files written to disk for asset bundles: a platform folder of builtin files under
 * streaming assets, plus two cache folders under persistent data, one for encrypted files and one
 * for plain ".tmp" files. Store, StoreEnc and StoreBuiltinFile start a ThreadAction coroutine that
 * creates folders, deletes any old file through Delete and writes the new bytes, reporting
 * progress through a shared result object. Deletion and clearing serialize on lockobject, while
 * writes and folder creation serialize on InitCachingLock. init must run before any path is built,
 * since every folder derives from the two static base paths it copies.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class AssetBundleCacheIO : MonoBehaviour
{
	/// <summary>
	/// Progress flags that a store coroutine fills in while the caller polls: isDelete turns true
	/// once no old file remains, isFinish once the new bytes are written.
	/// </summary>
	public class AssetBundleCacheIOResult
	{
		public bool isDelete;

		public bool isFinish;
	}

	/// <summary>
	/// Set by ClearNow; when true, executeCacheClear empties both cache folders whatever the keep
	/// settings say.
	/// </summary>
	private bool fixCacheClear;

	/// <summary>
	/// Host object created on demand when no BackGroundFrame instance exists; it is named by the
	/// buildtool string below.
	/// </summary>
	private static GameObject buildtool_target;

	private static string buildtool = ".buildtool.AssetBundleCacheIO";

	public static string streamingAssetsPath;

	public static string persistentDataPath;

	/// <summary>
	/// Guards folder creation and file writes.
	/// </summary>
	private static object InitCachingLock = new object();
	/// <summary>
	/// Guards Delete, ClearBuiltin and executeCacheClear, so a clear cannot run during a
	/// single-file delete.
	/// </summary>
	private static object lockobject = new object();

	/// <summary>
	/// Prefers the BackGroundFrame object and only when that is absent falls back to the lazily
	/// created buildtool object, which is reused until executeCacheClear destroys it.
	/// </summary>
	private static GameObject component_target
	{
		get
		{
			if (BackGroundFrame.getInstance())
			{
				return BackGroundFrame.getInstance().gameObject;
			}
			if (!AssetBundleCacheIO.buildtool_target)
			{
				AssetBundleCacheIO.buildtool_target = new GameObject(AssetBundleCacheIO.buildtool);
			}
			return AssetBundleCacheIO.buildtool_target;
		}
	}

	/// <summary>
	/// Each read destroys any existing AssetBundleCacheIO on the host and adds a fresh one, so
	/// callers must keep the returned reference rather than read this property again.
	/// </summary>
	private static AssetBundleCacheIO component
	{
		get
		{
			AssetBundleCacheIO component = AssetBundleCacheIO.component_target.GetComponent<AssetBundleCacheIO>();
			if (component != null)
			{
				UnityEngine.Object.Destroy(component);
			}
			return AssetBundleCacheIO.component_target.AddComponent<AssetBundleCacheIO>();
		}
	}

	public static void init()
	{
		AssetBundleCacheIO.streamingAssetsPath = Application.streamingAssetsPath;
		AssetBundleCacheIO.persistentDataPath = Application.persistentDataPath;
	}

	public static string builtinFileWwwPath(string name)
	{
		return string.Format("Builtin/{0}/{1}.builtin", LoaderSetting_Method.getPlatformName(), LoaderSetting_Method.getBuiltinHash(name));
	}

	public static string builtinFilePath(string name)
	{
		return string.Format("{0}/{1}/{2}.builtin", AssetBundleCacheIO.builtinDirectory, LoaderSetting_Method.getPlatformName(), LoaderSetting_Method.getBuiltinHash(name));
	}

	public static string builtinFilePath(WWWFactory factory)
	{
		return AssetBundleCacheIO.builtinFilePath(factory.Name);
	}

	/// <summary>
	/// Path a file is renamed to before deletion, next to its live path: "{hash}.dust" in Cache or
	/// "{hash}.tmp.dust" in Cache1.
	/// </summary>
	public static string cacheFileDeleteMovePath(ABSettingFormat hundle, bool isEncript = false)
	{
		if (isEncript)
		{
			return string.Format("{0}/{1}.dust", AssetBundleCacheIO.cacheDirectory, LoaderSetting_Method.getHash(hundle.name));
		}
		return string.Format("{0}/{1}.tmp.dust", AssetBundleCacheIO.nocacheDirectory, LoaderSetting_Method.getHash(hundle.name));
	}

	/// <summary>
	/// The hash of the bundle name is the file name, so two bundles with the same name share one
	/// cache file.
	/// </summary>
	public static string cacheFilePath(ABSettingFormat hundle, bool isEncript = false)
	{
		if (isEncript)
		{
			return string.Format("{0}/{1}.", AssetBundleCacheIO.cacheDirectory, LoaderSetting_Method.getHash(hundle.name));
		}
		return string.Format("{0}/{1}.tmp", AssetBundleCacheIO.nocacheDirectory, LoaderSetting_Method.getHash(hundle.name));
	}

	public static float useCacheSize
	{
		get
		{
			// The byte total is divided by 1048576 in long arithmetic before the float cast, so
			// the result is whole mebibytes: 1.5 MiB of files reports 1.
			return (float)((AssetBundleCacheIO.get_folder_size(new DirectoryInfo(AssetBundleCacheIO.builtinDirectory)) + AssetBundleCacheIO.get_folder_size(new DirectoryInfo(AssetBundleCacheIO.cacheDirectory)) + AssetBundleCacheIO.get_folder_size(new DirectoryInfo(AssetBundleCacheIO.nocacheDirectory)) + Caching.spaceOccupied) / 1048576L);
		}
	}

	public static float useDiskSize
	{
		get
		{
			return (float)((AssetBundleCacheIO.get_folder_size(new DirectoryInfo(AssetBundleCacheIO.streamingAssetsPath)) + AssetBundleCacheIO.get_folder_size(new DirectoryInfo(AssetBundleCacheIO.persistentDataPath)) + Caching.spaceOccupied) / 1048576L);
		}
	}

	/// <summary>
	/// Recursively sums the length of every file below the folder; a missing folder counts as 0.
	/// </summary>
	private static long get_folder_size(DirectoryInfo di)
	{
		long num = 0L;
		if (!di.Exists)
		{
			return 0L;
		}
		FileInfo[] files = di.GetFiles();
		for (int i = 0; i < files.Length; i++)
		{
			FileInfo fileInfo = files[i];
			num += fileInfo.Length;
		}
		DirectoryInfo[] directories = di.GetDirectories();
		for (int j = 0; j < directories.Length; j++)
		{
			DirectoryInfo di2 = directories[j];
			num += AssetBundleCacheIO.get_folder_size(di2);
		}
		return num;
	}

	public static long cacheFreeSpace
	{
		get
		{
			// Free Unity cache space in whole mebibytes, truncated the same way.
			return Caching.spaceFree / 1048576L;
		}
	}

	private static string builtinDirectory
	{
		get
		{
			return string.Format("{0}/Builtin", AssetBundleCacheIO.streamingAssetsPath);
		}
	}

	private static string cacheDirectory
	{
		get
		{
			return string.Format("{0}/Cache", AssetBundleCacheIO.persistentDataPath);
		}
	}

	private static string nocacheDirectory
	{
		get
		{
			return string.Format("{0}/Cache1", AssetBundleCacheIO.persistentDataPath);
		}
	}

	private static string cacheDirectoryTmp
	{
		get
		{
			return string.Format("{0}/Tmp0", AssetBundleCacheIO.persistentDataPath);
		}
	}

	private static string nocacheDirectoryTmp
	{
		get
		{
			return string.Format("{0}/Tmp1", AssetBundleCacheIO.persistentDataPath);
		}
	}

	/// <summary>
	/// Runs the store coroutine through ThreadAction and calls CacheSetup when it completes;
	/// nothing is returned, so progress is visible only through a result object.
	/// </summary>
	private static void startThread(IEnumerator task)
	{
		ThreadAction.ThreadResult result = new ThreadAction.ThreadResult(typeof(AssetBundleCacheIO));
		ThreadAction.StartCoroutineAsync<bool>(task, delegate(bool s)
		{
			AssetBundleCacheIO.CacheSetup();
		}
		, ref result, 0);
	}

	private static IEnumerator StoreBuiltinFileEnumrate(WWWFactory wwwfact, byte[] data)
	{
		string store_dir = string.Format("{0}/{1}", AssetBundleCacheIO.builtinDirectory, LoaderSetting_Method.getPlatformName());
		// Loops until the folder exists, yielding once per attempt.
		while (!Directory.Exists(store_dir))
		{
			if (!Directory.Exists(store_dir))
			{
				Directory.CreateDirectory(store_dir);
			}
			yield return true;
		}
		// Deletion failures are swallowed and retried after a yield, so the loop keeps waiting
		// until the old file is gone.
		while (File.Exists(AssetBundleCacheIO.builtinFilePath(wwwfact)))
		{
			try
			{
				File.Delete(AssetBundleCacheIO.builtinFilePath(wwwfact));
			}
			catch (Exception)
			{
			}
			yield return true;
		}
		lock (AssetBundleCacheIO.InitCachingLock)
		{
			File.WriteAllBytes(AssetBundleCacheIO.builtinFilePath(wwwfact), data);
		}
		yield break;
	}

	private static IEnumerator StoreEncEnumrate(WWWFactory wwwfact, AssetBundleCacheIO.AssetBundleCacheIOResult res)
	{
		// Both cache folders are required before writing, because a later Delete may move files
		// within either one.
		while (!Directory.Exists(AssetBundleCacheIO.nocacheDirectory) || !Directory.Exists(AssetBundleCacheIO.cacheDirectory))
		{
			AssetBundleCacheIO.InitCaching();
			yield return true;
		}
		// The live path is chosen by the bundle's onetime flag, and Delete is retried after each
		// yield until it reports success.
		while (File.Exists(AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime)))
		{
			while (!AssetBundleCacheIO.Delete(wwwfact.from.assetbundle, true, true))
			{
				yield return true;
			}
			yield return true;
		}
		// Set only after the old file is gone, so a poller can tell the delete phase from the
		// write phase.
		res.isDelete = true;
		lock (AssetBundleCacheIO.InitCachingLock)
		{
			File.WriteAllBytes(AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime), wwwfact.getbyte());
		}
		res.isFinish = true;
		yield break;
	}

	private static IEnumerator StoreEnumrate(WWWFactory wwwfact, AssetBundleCacheIO.AssetBundleCacheIOResult res)
	{
		while (!Directory.Exists(AssetBundleCacheIO.nocacheDirectory) || !Directory.Exists(AssetBundleCacheIO.cacheDirectory))
		{
			AssetBundleCacheIO.InitCaching();
			yield return true;
		}
		// Same sequence as StoreEncEnumrate, except Delete is called for the plain path and each
		// retry logs a warning with the path and whether the file still exists.
		while (File.Exists(AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime)))
		{
			while (!AssetBundleCacheIO.Delete(wwwfact.from.assetbundle, false, true))
			{
				yield return true;
			}
			Debug.LogWarning("store enumrate: {0}\npath: {1}", new object[]
			{
				File.Exists(AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime)),
				AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime)
			});
			yield return true;
		}
		res.isDelete = true;
		lock (AssetBundleCacheIO.InitCachingLock)
		{
			File.WriteAllBytes(AssetBundleCacheIO.cacheFilePath(wwwfact.from.assetbundle, wwwfact.from.assetbundle.onetime), wwwfact.getbyte());
		}
		res.isFinish = true;
		yield break;
	}

	/// <summary>
	/// Returns the destination path at once, before the background write has finished.
	/// </summary>
	public static string StoreBuiltinFile(WWWFactory factory, byte[] data)
	{
		AssetBundleCacheIO.Ready();
		AssetBundleCacheIO.startThread(AssetBundleCacheIO.StoreBuiltinFileEnumrate(factory, data));
		return AssetBundleCacheIO.builtinFilePath(factory);
	}

	/// <summary>
	/// The returned object is filled in later by the coroutine.
	/// </summary>
	public static AssetBundleCacheIO.AssetBundleCacheIOResult StoreEnc(WWWFactory factory)
	{
		AssetBundleCacheIO.AssetBundleCacheIOResult res = new AssetBundleCacheIO.AssetBundleCacheIOResult();
		AssetBundleCacheIO.Ready();
		AssetBundleCacheIO.startThread(AssetBundleCacheIO.StoreEncEnumrate(factory, res));
		return res;
	}

	public static AssetBundleCacheIO.AssetBundleCacheIOResult Store(WWWFactory factory)
	{
		AssetBundleCacheIO.AssetBundleCacheIOResult res = new AssetBundleCacheIO.AssetBundleCacheIOResult();
		AssetBundleCacheIO.Ready();
		AssetBundleCacheIO.startThread(AssetBundleCacheIO.StoreEnumrate(factory, res));
		return res;
	}

	public static void InitCaching()
	{
		lock (InitCachingLock)
		{
			if (!Directory.Exists(AssetBundleCacheIO.nocacheDirectory))
			{
				Directory.CreateDirectory(AssetBundleCacheIO.nocacheDirectory);
			}
			if (!Directory.Exists(AssetBundleCacheIO.cacheDirectory))
			{
				Directory.CreateDirectory(AssetBundleCacheIO.cacheDirectory);
			}
		}
	}

	public static void CacheSetup()
	{
		if (Directory.Exists(AssetBundleCacheIO.cacheDirectory))
		{
		}
		if (Directory.Exists(AssetBundleCacheIO.nocacheDirectory))
		{
		}
	}

	/// <summary>
	/// Reads the component property, which replaces the host's AssetBundleCacheIO with a new one,
	/// and then destroys that new instance.
	/// </summary>
	public static void Ready()
	{
		UnityEngine.Object.Destroy(AssetBundleCacheIO.component);
	}

	/// <summary>
	/// Returns false only when an exception was thrown; a file already missing is not treated as a
	/// failure by this code.
	/// </summary>
	public static bool Delete(ABSettingFormat factory, bool isEncript, bool isRetryble = true)
	{
		lock (lockobject)
		{
			string text = AssetBundleCacheIO.cacheFilePath(factory, isEncript);
			string text2 = AssetBundleCacheIO.cacheFileDeleteMovePath(factory, isEncript);
			bool flag = false;
			try
			{
				// Clears any leftover ".dust" file, renames the live file to it, deletes the live
				// file directly if the rename fails, then deletes the ".dust" file.
				FileIO.Delete(text2);
				bool flag2 = FileIO.Move(text, text2);
				if (!flag2)
				{
					FileIO.Delete(text);
				}
				FileIO.Delete(text2);
			}
			catch (Exception ex)
			{
				Debug.LogError("[exception] AssetBundleCacheIO\n------------\n{0}\n------------\n {1}\n------------\n {2}", new object[]
				{
					text,
					text2,
					ex
				});
				flag = true;
			}
			return !flag;
		}
	}

	/// <summary>
	/// Removes the whole builtin folder, all platforms included.
	/// </summary>
	public static void ClearBuiltin()
	{
		lock (lockobject)
		{
			if (Directory.Exists(AssetBundleCacheIO.builtinDirectory))
			{
				Directory.Delete(AssetBundleCacheIO.builtinDirectory, true);
			}
		}
	}

	public static void Clear(WWWFactory factory)
	{
	}

	public static void Clear()
	{
		if (LoaderSetting.instance != null && LoaderSetting.instance.USING_ONETIME_CACHECLEAR)
		{
			// Clearing runs only when the onetime-clear setting is on, and is scheduled by method
			// name after ASSETBUNDLE_DELETE_TIME seconds on a fresh component.
			AssetBundleCacheIO.component.Invoke("executeCacheClear", LoaderSetting.instance.ASSETBUNDLE_DELETE_TIME);
		}
	}

	/// <summary>
	/// True only when both cache folders are absent.
	/// </summary>
	public static bool isDirectoryCreard()
	{
		return !Directory.Exists(AssetBundleCacheIO.cacheDirectory) && !Directory.Exists(AssetBundleCacheIO.nocacheDirectory);
	}

	/// <summary>
	/// Runs the clear at once on a fresh component; fix true ignores the keep settings.
	/// </summary>
	public static void ClearNow(bool fix = false)
	{
		AssetBundleCacheIO component = AssetBundleCacheIO.component;
		component.fixCacheClear = fix;
		component.executeCacheClear();
	}

	private void executeCacheClear()
	{
		Debug.Log("[!] AssetBundleCacheIO.executeCacheClear ...fixCacheClear: {0} / ASSETBUNDLE_KEEP_CACHEFILE: {1} / ASSETBUNDLE_KEEP_NOCACHEFILE: {2}", new object[]
		{
			this.fixCacheClear,
			LoaderSetting.instance && LoaderSetting.instance.ASSETBUNDLE_KEEP_CACHEFILE,
			LoaderSetting.instance && LoaderSetting.instance.ASSETBUNDLE_KEEP_NOCACHEFILE
		});
		Debug.Log("cacheDirectoryTmp : {0}", new object[]
		{
			AssetBundleCacheIO.cacheDirectoryTmp
		});
		Debug.Log("cacheDirectory : {0}", new object[]
		{
			AssetBundleCacheIO.cacheDirectory
		});
		Debug.Log("nocacheDirectoryTmp : {0}", new object[]
		{
			AssetBundleCacheIO.nocacheDirectoryTmp
		});
		Debug.Log("nocacheDirectory : {0}", new object[]
		{
			AssetBundleCacheIO.nocacheDirectory
		});
		lock (lockobject)
		{
			// Each folder is cleared by first deleting its Tmp folder, then moving its contents
			// there and deleting that Tmp folder again.
			if (this.fixCacheClear || !LoaderSetting.instance.ASSETBUNDLE_KEEP_CACHEFILE)
			{
				FileIO.DeleteAll(AssetBundleCacheIO.cacheDirectoryTmp);
				FileIO.MoveAll(AssetBundleCacheIO.cacheDirectory, AssetBundleCacheIO.cacheDirectoryTmp);
				FileIO.DeleteAll(AssetBundleCacheIO.cacheDirectoryTmp);
			}
			if (this.fixCacheClear || !LoaderSetting.instance.ASSETBUNDLE_KEEP_NOCACHEFILE)
			{
				FileIO.DeleteAll(AssetBundleCacheIO.nocacheDirectoryTmp);
				FileIO.MoveAll(AssetBundleCacheIO.nocacheDirectory, AssetBundleCacheIO.nocacheDirectoryTmp);
				FileIO.DeleteAll(AssetBundleCacheIO.nocacheDirectoryTmp);
			}
			// When the buildtool host exists it is destroyed with this component on it; otherwise
			// only this component is removed from the BackGroundFrame object.
			if (AssetBundleCacheIO.buildtool_target)
			{
				Debug.Log(AssetBundleCacheIO.buildtool_target);
				UnityEngine.Object.DestroyImmediate(AssetBundleCacheIO.buildtool_target);
				AssetBundleCacheIO.buildtool_target = null;
			}
			else
			{
				UnityEngine.Object.DestroyImmediate(this);
			}
		}
	}

	public static string getPath(WWWFactory factory)
	{
		return AssetBundleCacheIO.cacheFilePath(factory.from.assetbundle, false);
	}

	public static string getEncPath(WWWFactory factory)
	{
		return AssetBundleCacheIO.cacheFilePath(factory.from.assetbundle, true);
	}

	public static string getWWWPath(WWWFactory factory)
	{
		return string.Format("file://{0}", AssetBundleCacheIO.cacheFilePath(factory.from.assetbundle, false));
	}

	public static string getEncWWWPath(WWWFactory factory)
	{
		return string.Format("file://{0}", AssetBundleCacheIO.cacheFilePath(factory.from.assetbundle, true));
	}

	/// <summary>
	/// The checks are tried in this order and only the first applicable one decides.
	/// </summary>
	public static bool cacheExists(ABSettingFormat save)
	{
		bool result = true;
		if (LoaderSetting.instance.ASSETBUNDLE_KEEP_NOCACHEFILE)
		{
			// With plain files kept, only the ".tmp" file is checked; onetime bundles check the
			// encrypted file; all other bundles ask Unity's Caching for the plain path at
			// contains_version.
			result = File.Exists(AssetBundleCacheIO.cacheFilePath(save, false));
		}
		else if (save.onetime)
		{
			result = File.Exists(AssetBundleCacheIO.cacheFilePath(save, true));
		}
		else
		{
			result = Caching.IsVersionCached(AssetBundleCacheIO.cacheFilePath(save, false), save.contains_version);
		}
		return result;
	}

	/// <summary>
	/// Checks only the encrypted path, whatever the settings.
	/// </summary>
	public static bool localEncExists(ABSettingFormat save)
	{
		return File.Exists(AssetBundleCacheIO.cacheFilePath(save, true));
	}
}
