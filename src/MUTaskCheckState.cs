using System.Collections;
using UnityEngine;

/// <summary>
/// Main frame task: applies the queued state changes of the background frame every
/// check_state_interval seconds.
/// </summary>
public class MUTaskCheckState : IMainframeUpdateTask
{
	public IEnumerator play(object[] args = null)
	{
		float next = 0f;
		while (true) {
			if (Time.realtimeSinceStartup >= next) {
				next = Time.realtimeSinceStartup + LoaderSetting.check_state_interval;
				BackGroundFrame.checkState();
			}
			yield return true;
		}
	}
}
