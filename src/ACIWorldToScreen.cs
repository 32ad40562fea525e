/*
 * Moves this object each frame so it sits over a world target as seen by a camera. In keeps
 * following until the target is destroyed; Reset places it once; Out and Wait end at once. The
 * camera comes from a getter that is called on every placement.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps a UI object over a world object: each frame the target's screen point, scaled to the fixed
/// UI size and moved by the offset, becomes the local position.
/// </summary>
public class ACIWorldToScreen : ActionCoroutineInprementBase<ACIWorldToScreen>
{
	public GameObject target;
	public Vector3 offset;
	public int fixHeight;
	public int fixWidth;
	/// <summary>
	/// Camera.main is looked up again on each call, so a camera swapped in later is picked up; a
	/// null getter makes follow do nothing.
	/// </summary>
	Func<Camera> camera = () => Camera.main;

	public ACIWorldToScreen setTargetObject(GameObject t) { target = t; return this; }
	public ACIWorldToScreen setOffsetPosition(Vector3 o) { offset = o; return this; }
	public ACIWorldToScreen setFixityHeightAndWidth(int height, int width) { fixHeight = height; fixWidth = width; return this; }
	public ACIWorldToScreen setTargetCamera(Func<Camera> getter) { camera = getter; return this; }
	public ACIWorldToScreen setTargetCamera(Camera c) { camera = () => c; return this; }

	void follow()
	{
		var cam = camera == null ? null : camera();
		// The screen-size check keeps the divisions below from giving infinite or NaN positions.
		if (target == null || cam == null || Screen.width <= 0 || Screen.height <= 0) {
			return;
		}
		var p = cam.WorldToScreenPoint(target.transform.position);
		// A zero or negative fixed size falls back to the screen size. For example, with a 1920
		// wide screen, fixWidth 1280 and p.x 1440: (1440/1920 - 0.5) * 1280 = 320.
		float w = fixWidth > 0 ? fixWidth : Screen.width;
		float h = fixHeight > 0 ? fixHeight : Screen.height;
		transform.localPosition = new Vector3((p.x / Screen.width - 0.5f) * w, (p.y / Screen.height - 0.5f) * h, 0f) + offset;
	}

	protected override IEnumerator ActionOfIn()
	{
		// Unity's null check also ends the loop once the target is destroyed, which leaves this
		// object at its last position.
		while (target != null) {
			follow();
			yield return null;
		}
	}

	protected override IEnumerator ActionOfOut()
	{
		yield break;
	}

	protected override IEnumerator ActionOfReset()
	{
		follow();
		yield break;
	}

	protected override IEnumerator ActionOfWait()
	{
		yield break;
	}
}
