/*
 * Entries are kept in memory on one lazily made instance. Write filters them by type,
 * SetLogEventTrigger hooks click and double-click writes to a trigger, and SendLog prints every
 * kept entry as one log and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Activity log: Write keeps an entry when its type is among LoaderSetting.LogAvtivity, SendLog
/// writes the kept entries out and clears them.
/// </summary>
public class Logger
{
	static Logger instance;
	public List<string> entries = new List<string>();

	public static Logger GetInstance()
	{
		if (instance == null) {
			instance = new Logger();
		}
		return instance;
	}

	static bool isActive(LoaderSetting.LoggerType type)
	{
		// This is false until LoaderSetting and its activity setting exist, so writes made earlier
		// are dropped, not kept.
		return LoaderSetting.instance != null && LoaderSetting.instance.setting_LogActivity != null
			&& LoaderSetting.LogAvtivity != null && LoaderSetting.LogAvtivity.Contains(type);
	}

	public static void Write(LoaderSetting.LoggerType type, object value)
	{
		if (isActive(type)) {
			GetInstance().entries.Add(string.Format("{0:yyyy/MM/dd HH:mm:ss} {1} {2}", System.DateTime.Now, type, value));
		}
	}

	public static void SetLogEventTrigger(UIEventTrigger trigger, string name)
	{
		if (trigger != null) {
			EventDelegate.Add(trigger.onClick, () => Write(LoaderSetting.LoggerType.ONCLICK, name));
			EventDelegate.Add(trigger.onDoubleClick, () => Write(LoaderSetting.LoggerType.ONDOUBLECLICK, name));
		}
	}

	public void SendLog()
	{
		if (entries.Count > 0) {
			Debug.Log("Logger.SendLog\n{0}", string.Join("\n", entries.ToArray()));
			entries.Clear();
		}
	}

	public void SendLog(LoaderSetting.LoggerType type, string code)
	{
		// The code entry is kept only if its type is active; the kept entries are sent either way.
		Write(type, code);
		SendLog();
	}
}
