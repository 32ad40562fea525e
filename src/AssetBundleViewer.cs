using UnityEngine;

/// <summary>
/// Debug screen that views the downloaded asset bundles; its prefabs carry the behaviour.
/// </summary>
public class AssetBundleViewer : LocationDefault<AssetBundleViewer>
{
	public AssetBundleViewer()
	{
	}
}
