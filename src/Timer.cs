using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One-shot timer component: runs a callback after a time, or once a wait condition stops holding,
/// then removes itself.
/// </summary>
public class Timer : MonoBehaviour
{
	public string taskName;

	public Timer setTaskName(string name)
	{
		taskName = name;
		return this;
	}

	public Timer WaitForCallback(float time, Action callback)
	{
		return WaitForCallback(null, time, callback);
	}

	/// <summary>
	/// Waits time, then checks waiting every time seconds until it is false, then calls back.
	/// </summary>
	public Timer WaitForCallback(Func<bool> waiting, float time, Action callback)
	{
		StartCoroutine(run(waiting, time, callback));
		return this;
	}

	IEnumerator run(Func<bool> waiting, float time, Action callback)
	{
		do {
			if (time > 0f) {
				yield return new WaitForSeconds(time);
			} else {
				yield return null;
			}
		} while (waiting != null && waiting());
		Destroy(this);
		if (callback != null) {
			callback();
		}
	}
}
