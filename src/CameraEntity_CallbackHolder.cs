using System;
using UnityEngine;

/// <summary>
/// Put on a camera anchor for one move tween; the tween's finish message runs the callback once.
/// </summary>
public class CameraEntity_CallbackHolder : MonoBehaviour
{
	public Action callback;
	public Vector3 startPosition;
	public Vector3 toPosition;

	void callbackAction()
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
