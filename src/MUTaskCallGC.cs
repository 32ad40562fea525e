using System.Collections;
using UnityEngine;

/// <summary>
/// Main frame task: collects garbage every check_gc_interval seconds (never when it is 0).
/// </summary>
public class MUTaskCallGC : IMainframeUpdateTask
{
	public IEnumerator play(object[] args = null)
	{
		float next = Time.realtimeSinceStartup + LoaderSetting.check_gc_interval;
		while (true) {
			float interval = LoaderSetting.check_gc_interval;
			if (interval > 0f && Time.realtimeSinceStartup >= next) {
				next = Time.realtimeSinceStartup + interval;
				AssetBundleDLFromXML.GCCollect_DontAsync(0);
			}
			yield return true;
		}
	}
}
