/// <summary>
/// Loader of one asset bundle shipped with the application (or kept in the local cache).
/// </summary>
public class LoadAssetBundles_Containts : ILoadAssetBundleUser
{
	public bool IsCacheChecked = true;

	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.AssetBundleFromLocal;
	}

	protected override string getfilename(string name)
	{
		loadname = name;
		return LoaderSetting_Method.getApiPath(name, getStreamType());
	}

	/// <summary>
	/// The bundle's address at its origin (the server's bundle folder).
	/// </summary>
	public string getOriginFilePath(string name)
	{
		return LoaderSetting_Method.getUrl_OfAssetBundleFromWWW(LoaderSetting_Method.getApiPath(name, LoaderSetting.pathType.AssetBundleFromWWW));
	}

	public override void Load()
	{
		Load(assetbundle);
	}

	/// <summary>
	/// A bundle read as it is (not encrypted) is registered for its entry here.
	/// </summary>
	public override void setParams<T>(T val)
	{
		var bundle = val as UnityEngine.AssetBundle;
		if (bundle != null) {
			assetbundle.assetbundle = bundle;
			isCacheLoaded = true;
		}
		base.setParams(val);
	}
}
