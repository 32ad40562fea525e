/*
 * Each frame copies a reference transform's world position onto this object. If referenceObject is
 * unset, it searches this object's parent and all its descendants, inactive ones included, for the
 * first transform named referenceObjectName; the search repeats every frame until one is found.
 */
using UnityEngine;

public class BRINENEX_OtherPosition : MonoBehaviour {

    public string referenceObjectName;
    public Transform referenceObject;

    Transform _cacheTransform;
	
    void Awake() {
        _cacheTransform = transform;
        UpdatePosition();
    }
    void Start() {
    }

    void Update() {
        UpdatePosition();
    }

    void UpdatePosition() {
        if (referenceObject == null && !string.IsNullOrEmpty(referenceObjectName)) {
            Transform _parent = _cacheTransform.parent;
            if (_parent != null) {
                Transform[] _findTransform = _parent.GetComponentsInChildren<Transform>(true);

                referenceObject = System.Array.Find(_findTransform, c => c.name == referenceObjectName);
            }
        }
        if (referenceObject != null) {
            _cacheTransform.position = referenceObject.position;
        }
    }
}
