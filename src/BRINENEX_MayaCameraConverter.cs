/*
 * Sets the child camera's clip planes on wake, and each frame uses this transform's local z scale
 * as its field of view.
 */
using UnityEngine;

public class BRINENEX_MayaCameraConverter : MonoBehaviour {
    
    Camera _camera;

    void Awake() {
        _camera = GetComponentInChildren<Camera>();
        _camera.nearClipPlane = 0.1f;
        _camera.farClipPlane = 2000.0f;
    }

    void LateUpdate() {
        _camera.fieldOfView = transform.localScale.z;
    }
}
