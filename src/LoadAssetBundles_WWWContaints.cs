/// <summary>
/// Loader of one asset bundle downloaded from the server.
/// </summary>
public class LoadAssetBundles_WWWContaints : LoadAssetBundles_Containts
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.AssetBundleFromWWW;
	}
}
