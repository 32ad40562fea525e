/*
 * Instantiates the linked prefab once as a child of this object, named after InstanceName or the
 * prefab, with the prefab's local transform values, then disables itself.
 */
using UnityEngine;

public class BRINENEX_PrefabLink : MonoBehaviour
{
	public string InstanceName;
  public BRINENEX_Prefab prefab;
  [SerializeField]
  private bool isInstantiated;

[ContextMenu("Execute")]
private void Execute () {
	// Clearing the flag lets the context menu spawn another copy after Awake already did.
	isInstantiated = false;
	PrefabLinkInstantiated();
}

  void Awake ()
  {
    PrefabLinkInstantiated ();
  }

  private void PrefabLinkInstantiated () {

   if (prefab != null && prefab.gameObject != null && !isInstantiated) {
     isInstantiated = true;

     GameObject g = Instantiate (prefab.gameObject) as GameObject;
     Transform t = prefab.gameObject.transform;
	 g.name = string.IsNullOrEmpty(InstanceName) ? prefab.gameObject.name : InstanceName;
     // Parent is set first so the copied local values apply relative to this object.
     g.transform.parent = this.transform;
     g.transform.localScale = t.localScale;
     g.transform.localPosition = t.localPosition;
     g.transform.localRotation = t.localRotation;
   }
  // Runs after every attempt, even when no prefab is assigned.
  enabled = false;
    }
}
