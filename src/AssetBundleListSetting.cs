/*
 * Holds one serializable asset bundle list entry. Entries match by filename alone; an update is
 * reported only for the same category when this entry's major version is non-empty and differs
 * from the other's.
 */
using UnityEngine;
using System;

[Serializable ()]
public class AssetBundleListSetting : ISavedata
{
	public bool saved = false;
	public string index = null;
	public string BUNDLE_MAJOR_VERSION = null;
	public string BUNDLE_CACHE_KEY = null;
	public string filename = null;
	public string category = null;
	public LoaderSetting.pathType type = LoaderSetting.pathType.AssetBundleList_Of_WWW;

	public bool isUpdateble(AssetBundleListSetting s)
	{
		return !string.IsNullOrEmpty(BUNDLE_MAJOR_VERSION) && s.category == category && s.BUNDLE_MAJOR_VERSION != BUNDLE_MAJOR_VERSION;
	}

	public bool isMatch(AssetBundleListSetting s)
	{
		return s.filename == filename;
	}
}
