using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage assets a lobby state has loaded, by bundle name.
/// </summary>
public class LLBundle_StageAsset
{
	public Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
}
