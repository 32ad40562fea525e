/*
 * Names the GameObject case of the asset bundle loader, adding nothing to it.
 */
using UnityEngine;


public class FactoryPrefabFromAssetBundle : FactoryAssetFromAssetBundle<GameObject>  {
}
