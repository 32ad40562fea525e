using System.Collections;
using UnityEngine;

/// <summary>
/// Main frame task: measures frames per second over each check_fps_interval.
/// </summary>
public class MUTaskCheckFps : IMainframeUpdateTask
{
	public static float fps;

	public IEnumerator play(object[] args = null)
	{
		float start = Time.realtimeSinceStartup;
		int frames = 0;
		while (true) {
			frames++;
			float span = Time.realtimeSinceStartup - start;
			if (span > 0f && span >= LoaderSetting.check_fps_interval) {
				fps = frames / span;
				frames = 0;
				start = Time.realtimeSinceStartup;
			}
			yield return true;
		}
	}
}
