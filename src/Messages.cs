using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The message tables by location name; get finds a text by key for the location that holds a
/// transform, then in any other loaded table, and formats it with the arguments.
/// </summary>
public static class Messages
{
	static Dictionary<string, ILanguage> tables = new Dictionary<string, ILanguage>();

	public static ILanguage table(string name)
	{
		ILanguage t;
		// A table whose loader went with a reboot is read again.
		if (!tables.TryGetValue(name, out t) || (t is Message_ja && !((Message_ja)t).isAlive)) {
			t = new Message_ja(name);
			tables[name] = t;
		}
		return t;
	}

	public static void setTable(string key, ILanguage t)
	{
		Remove(key);
		tables[key] = t;
	}

	public static void Remove(string name)
	{
		ILanguage t;
		if (tables.TryGetValue(name, out t)) {
			t.Destroy();
			tables.Remove(name);
		}
	}

	public static string get(Transform t, string key, params object[] args)
	{
		string text = null;
		ILanguage own;
		if (t != null && tables.TryGetValue(LoadUri.getRootTransform(t).name, out own) && own.isLoaded()) {
			text = own.get(key);
		}
		if (text == null) {
			text = tables.Values.Where(c => c.isLoaded()).Select(c => c.get(key)).FirstOrDefault(c => c != null);
		}
		if (text == null) {
			Debug.LogWarning("Messages: missing {0}", key);
			return key;
		}
		return args == null || args.Length == 0 ? text : string.Format(text, args);
	}
}
