// Device plug-in stand-ins (members only): WebViewObject (a native web view), GrowthPush (a push service),
// SmartBeat.SmartBeat (the crash-report SDK's native binding). Nothing is shown or sent; the web view logs the address
// it would show.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	[NonSerialized] Action<string> mCallback;
	public string url;
	public bool visibility;

	public void Init(Action<string> cb) { mCallback = cb; }
	public void LoadURL(string url) { this.url = url; Debug.Log("WebViewObject.LoadURL " + url); }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool v) { visibility = v; }
	public void EvaluateJS(string js) { }
	public void Progress(string url) { }
}

public static class GrowthPush
{
	public enum Environment { Unknown, Development, Production }

	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId) { }
	public static void TrackEvent(string name) { }
	public static void SetTag(string name, string value) { }
	public static void SetDeviceTags() { }
	public static void ClearBadge() { }
}

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static void init(string apiKey, bool enabled) { }
		public static void onPause(bool pause) { }
	}
}
