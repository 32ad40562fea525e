/*
 * Saved list of bundles whose cache entry still needs clearing; Infos starts as an empty array,
 * not null.
 */
using UnityEngine;
using System;


using System.Xml.Serialization;


[System.Serializable]
public class SaveData_ClearWwwAssetCache : ISavedata{
	//変動し続けるみたいだからPlayerPrefより

	public ClearWwwAssetCacheInfo[] Infos = new ClearWwwAssetCacheInfo[0];


}


[System.Serializable]
public class ClearWwwAssetCacheInfo{

	public string Name;
	public string Url;
	public int Version;
        
}
