using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The owner's profile and the lobby header that shows it: attached widgets show the profile
/// value named by their parameter; server time runs on from the profile's date.
/// </summary>
public class ParameterUserProfile : MonoBehaviour
{
	public static ParameterUserProfile instance;
	static UserProfile ownerProfile;
	static UserProfile timeOwner;
	static DateTime baseTime = DateTime.UtcNow;
	static float baseRealtime;
	static readonly string lastDayKey = "ParameterUserProfile.lastDay";

	List<KeyValuePair<UILabel, string>> attached = new List<KeyValuePair<UILabel, string>>();

	public static UserProfile OwnerProfile {
		get {
			var all = ILoadJsonUserNlib<JsonData_OwnerProfile, UserProfile>.GetAll();
			UserProfile p;
			if (all != null && all.TryGetValue("0", out p) && p != null) {
				ownerProfile = p;
			}
			return ownerProfile;
		}
		set {
			ownerProfile = value;
			if (instance) {
				instance.Refresh();
			}
		}
	}

	static void syncTime()
	{
		var p = OwnerProfile;
		if (p != null && p != timeOwner && p.nowDate != null) {
			timeOwner = p;
			baseTime = p.nowDate.datetime;
			baseRealtime = Time.realtimeSinceStartup;
		}
	}

	public static DateTime NowDateTime {
		get {
			syncTime();
			return baseTime.AddSeconds(Time.realtimeSinceStartup - baseRealtime);
		}
	}

	public static string NowDateTimeZone {
		get {
			var p = OwnerProfile;
			return p != null && p.nowDate != null && p.nowDate.timezone != null ? p.nowDate.timezone : MyDateTime.E_JST_TIMEZONE_DIFF.UTC.ToString();
		}
	}

	/// <summary>
	/// True when the (Japan) day has changed since the day last started (StartDay), which sends the
	/// player back through the title for the new day; a device's first check starts its first day.
	/// </summary>
	public static bool isJumpToTitle()
	{
		var last = PlayerPrefs.GetString(lastDayKey, string.Empty);
		if (string.IsNullOrEmpty(last)) {
			StartDay();
			return false;
		}
		return last != Today;
	}

	/// <summary>
	/// The new day is taken (the login bonus is entered): later checks that day are false.
	/// </summary>
	public static void StartDay()
	{
		PlayerPrefs.SetString(lastDayKey, Today);
	}

	static string Today { get { return MyDateTime.GetJstTime(NowDateTime, NowDateTimeZone).ToString("yyyyMMdd"); } }

	public static void SetVisibilty(bool bl)
	{
		if (instance) {
			instance.gameObject.SetActive(bl);
		}
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	/// <summary>
	/// args.Parameter names a UserProfile member; the label under args.gameObject shows it.
	/// </summary>
	public void AttachParameter(VALVORIASendMessageTelegram args)
	{
		var label = args.gameObject.GetComponentInChildren<UILabel>();
		if (label != null && !string.IsNullOrEmpty(args.Parameter)) {
			attached.Add(new KeyValuePair<UILabel, string>(label, args.Parameter.Trim()));
			Refresh();
		}
	}

	public void Refresh()
	{
		var p = OwnerProfile;
		if (p == null) {
			return;
		}
		foreach (var a in attached) {
			if (a.Key == null) {
				continue;
			}
			var f = typeof(UserProfile).GetField(a.Value, BindingFlags.Public | BindingFlags.Instance);
			var pr = f == null ? typeof(UserProfile).GetProperty(a.Value, BindingFlags.Public | BindingFlags.Instance) : null;
			var v = f != null ? f.GetValue(p) : pr != null ? pr.GetValue(p, null) : null;
			a.Key.text = v == null ? string.Empty : v.ToString();
		}
	}

	void Update()
	{
		Refresh();
	}
}
