using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's calls to the device: local notifications (kept here by tag and id), push token,
/// store page and the server certificate settings.
/// </summary>
public static class PluginInterface
{
	static Dictionary<int, AndroidNotification> scheduled = new Dictionary<int, AndroidNotification>();
	static List<int> received = new List<int>();
	public static string authFilename;
	public static string sslUrl;
	public static byte[] sslCode;
	public static bool sslCheck;
	public static bool sslRootCheckSkip;

	public static void Initialize()
	{
		Debug.Log("PluginInterface.Initialize");
	}

	public static void ScheduleLocalNotification(AndroidNotification unit)
	{
		Debug.Log("local notification {0} at {1}: {2}", unit.tag, new System.DateTime(1970, 1, 1).AddMilliseconds(unit.alarmEpochTime), unit.message);
		scheduled[unit.id] = unit;
	}

	public static void CancelLocalNotification(string key, int id)
	{
		scheduled.Remove(id);
	}

	public static void CancelAllLocalNotifications(int[] ids)
	{
		foreach (var id in ids) {
			scheduled.Remove(id);
		}
	}

	public static void ClearLocalNotifications()
	{
		received.Clear();
	}

	public static bool CheckScheduledNotification(string key, int id)
	{
		return scheduled.ContainsKey(id) && scheduled[id].tag == key;
	}

	/// <summary>
	/// A scheduled notification whose time has passed counts as received.
	/// </summary>
	public static bool CheckReceivedNotification(string key, int id)
	{
		var now = (long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		foreach (var n in scheduled.Values.Where(c => c.alarmEpochTime <= now).ToArray()) {
			received.Add(n.id);
			scheduled.Remove(n.id);
		}
		return received.Contains(id);
	}

	public static string GetScheduledNotificationData(string key, int id)
	{
		AndroidNotification n;
		return scheduled.TryGetValue(id, out n) ? n.data : null;
	}

	/// <summary>
	/// No push service registers this application, so there is no token.
	/// </summary>
	public static byte[] GetDeviceToken()
	{
		return null;
	}

	public static void LaunchAppStore(string bundleIdentifier)
	{
		var format = LoaderSetting_Method.urltarget_instance != null ? LoaderSetting_Method.urltarget_instance.VERSIONUP_URL_ANDROID : "market://details?id={0}";
		Application.OpenURL(string.Format(format, bundleIdentifier));
	}

	public static void VerifySSL(string url, byte[] code, bool check, bool skipRootCheck)
	{
		sslUrl = url;
		sslCode = code;
		sslCheck = check;
		sslRootCheckSkip = skipRootCheck;
	}

	public static void SetAuthFilename(string url)
	{
		authFilename = url;
	}
}
