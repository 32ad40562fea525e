/*
 * Keeps this object parallel to the field camera's view by copying the camera's forward vector
 * each frame; it does nothing while the camera is missing.
 */
using UnityEngine;

public class UIUtil_Billbord : MonoBehaviour 
{
	public Camera targetCamera = null;
	public string layer = "Layer3D";
		
	Transform _mTransform = null;
	Transform _mCameraTransform = null;
	
	void Start(){
		// Replaces any camera assigned in the inspector.
		targetCamera = ObjectCamera.Fieldbox;
		if(targetCamera != null)
		{
			_mCameraTransform = targetCamera.transform;
		}
		
		if(this.transform != null)
		{
			_mTransform = this.transform;
		}
		
	}
	void Update ()
	{
		if(_mTransform != null && _mCameraTransform != null)
		{
			_mTransform.forward = _mCameraTransform.forward;
		}
	}
}
