/*
 * Schedules, checks and cancels local notifications through PluginInterface, naming each one by a
 * string key paired with a fixed integer id. The static constructor fills the key-to-id table
 * once. Every public call resolves its key through GetKeyPairId and passes both key and id on.
 * EntryLocalNotification turns a local fire time into UTC milliseconds since the Unix epoch and
 * builds an AndroidNotification from it. The stamina and not-logged-in helpers compute their fire
 * times from the current clock before calling it, and ResetLocalNotifications cancels every id in
 * the table in one call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationHelper
{
	private const string notLoginOneDayNotifyKey = "notLoginOneDayNotifyKey";

	private const string notLoginThreeDayNotifyKey = "notLoginThreeDayNotifyKey";

	private const string notLoginSevenDayNotifyKey = "notLoginSevenDayNotifyKey";

	private const string notLoginFifteenDayNotifyKey = "notLoginFifteenDayNotifyKey";

	private const string staminaMaxNotifyKey = "staminaMaxNotifyKey";

	/// <summary>
	/// Key-to-id table. The five keys get ids 1 to 5, so id 0 never names a registered
	/// notification; 0 is what GetKeyPairId falls back to.
	/// </summary>
	private static Dictionary<string, int> keyPair;

	private static bool initialized;

	/// <summary>
	/// Reference point for alarmEpochTime. Its Kind is Unspecified, but DateTime subtraction
	/// ignores Kind, so a UTC fire date minus this gives Unix time.
	/// </summary>
	private static DateTime UNIX_EPOCH;

	static LocalNotificationHelper()
	{
		Dictionary<string, int> pairs = new Dictionary<string, int>();
		pairs.Add("notLoginOneDayNotifyKey", 1);
		pairs.Add("notLoginThreeDayNotifyKey", 2);
		pairs.Add("notLoginSevenDayNotifyKey", 3);
		pairs.Add("notLoginFifteenDayNotifyKey", 4);
		pairs.Add("staminaMaxNotifyKey", 5);
		LocalNotificationHelper.keyPair = pairs;
		LocalNotificationHelper.initialized = false;
		LocalNotificationHelper.UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	}

	/// <summary>
	/// The body runs once: after the first call sets initialized, later calls return at once.
	/// </summary>
	public static void Awake()
	{
		if (LocalNotificationHelper.initialized)
		{
			return;
		}
		int num = 0;
		using (Dictionary<string, int>.ValueCollection.Enumerator enumerator = LocalNotificationHelper.keyPair.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int current = enumerator.Current;
				if (num > current)
				{
					continue;
				}

				num = current;
			}
		}

		LocalNotificationHelper.initialized = true;
	}

	public static void ResetLocalNotifications()
	{
		// Copies every registered id into an array so the plugin can cancel all of them in one
		// call. ClearLocalNotifications is called whether or not the table has entries.
		int count = LocalNotificationHelper.keyPair.Count;
		if (0 < count)
		{
			int[] array = new int[LocalNotificationHelper.keyPair.Count];
			LocalNotificationHelper.keyPair.Values.CopyTo(array, 0);
			PluginInterface.CancelAllLocalNotifications(array);
		}
		PluginInterface.ClearLocalNotifications();
	}

	public static bool CheckScheduledNotification(string key)
	{
		int keyPairId = LocalNotificationHelper.GetKeyPairId(key);
		return PluginInterface.CheckScheduledNotification(key, keyPairId);
	}

	public static bool CheckReceivedNotification(string key)
	{
		int keyPairId = LocalNotificationHelper.GetKeyPairId(key);
		return PluginInterface.CheckReceivedNotification(key, keyPairId);
	}

	public static void EntryLocalNotification(string key, string data, string message, DateTime fireDate, LocalNotificationUnit.CalendarUnit repeat = LocalNotificationUnit.CalendarUnit.None)
	{
		int keyPairId = LocalNotificationHelper.GetKeyPairId(key);
		// Converting to UTC first makes the millisecond count independent of the device's time
		// zone. For example, a fire time exactly one day after the epoch yields 86,400,000.
		fireDate = fireDate.ToUniversalTime();
		TimeSpan timeSpan = fireDate - LocalNotificationHelper.UNIX_EPOCH;
		// An unknown key still schedules here, with id 0. The title is always empty, sound is
		// always on, and repeat is sent as its enum's integer value.
		AndroidNotification unit = new AndroidNotification
		{
			id = keyPairId,
			tag = key,
			alarmEpochTime = (long)timeSpan.TotalMilliseconds,
			title = string.Empty,
			message = message,
			sound = true,
			data = data,
			repeatInterval = (int)repeat
		};
		PluginInterface.ScheduleLocalNotification(unit);
	}

	private static int GetKeyPairId(string key)
	{
		int result = 0;
		// On an unknown key this logs an error and returns 0 instead of throwing, so every caller
		// goes ahead with id 0.
		if (!LocalNotificationHelper.keyPair.TryGetValue(key, out result))
		{
			Debug.LogError("failed EntryLocalNotification. not found key from.");
			return 0;
		}
		return result;
	}

	public static void CancelLocalNotification(string key)
	{
		int keyPairId = LocalNotificationHelper.GetKeyPairId(key);
		PluginInterface.CancelLocalNotification(key, keyPairId);
	}

	public static string GetScheduledNotificationData(string key)
	{
		int keyPairId = LocalNotificationHelper.GetKeyPairId(key);
		return PluginInterface.GetScheduledNotificationData(key, keyPairId);
	}

	public static void ClearReceivedNotifications()
	{
		PluginInterface.ClearLocalNotifications();
	}

	public static void StaminaMaxNotify(string notifyMsg, double addtime, string key, bool check)
	{
		DateTime fireDate;
		// With check set, the fire date is pushed a hundred years out, so the entry is registered
		// but not due within any real play time. Otherwise it fires addtime seconds from now; for
		// example, 3600 gives one hour.
		if (check)
		{
			DateTime now = DateTime.Now;

		    fireDate = now.AddYears(100);
		}
		else
		{
			fireDate = DateTime.Now.AddSeconds(addtime);
		}
		// Both helpers send the same data string, "dailyQuestValue", and never repeat.
		LocalNotificationHelper.EntryLocalNotification(key, "dailyQuestValue", notifyMsg, fireDate, LocalNotificationUnit.CalendarUnit.None);
	}

	public static void NotDayLoginNotify(string notifyMsg, int day, string key)
	{
		// Fires day days after the current local time. For example, day 3 called at 10:00 fires
		// three days later at 10:00 local time, which EntryLocalNotification then converts to UTC.
		DateTime fireDate = DateTime.Now.AddDays((double)day);
		LocalNotificationHelper.EntryLocalNotification(key, "dailyQuestValue", notifyMsg, fireDate, LocalNotificationUnit.CalendarUnit.None);
	}
}
