/*
 * Each controller type T gets its own static root object.
 */
using UnityEngine;

public class BattleStartMessageController<T> : SystemBase<T> where T : UnityEngine.MonoBehaviour {
	public static GameObject root;
}
