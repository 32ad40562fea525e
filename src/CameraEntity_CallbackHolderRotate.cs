using System;
using UnityEngine;

/// <summary>
/// Put on a camera anchor for one rotate tween; iTween's oncomplete runs the callback once.
/// </summary>
public class CameraEntity_CallbackHolderRotate : MonoBehaviour
{
	public Action callback;

	void callbackActionRotate()
	{
		Action act = callback;
		callback = null;
		Destroy(this);
		if (act != null)
		{
			act();
		}
	}
}
