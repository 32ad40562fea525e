/*
 * Holds a GameObject reference and a dictionary of values keyed by Keys.
 */
using UnityEngine;
using System.Collections.Generic;
public class Holder : MonoBehaviour {
	public enum Keys{
		Default,
		OpenURL,
	}
	public GameObject go;
	public Dictionary<Keys,object> entries;
}
