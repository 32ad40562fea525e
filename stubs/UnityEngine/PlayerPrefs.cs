// Engine stand-in: UnityEngine.PlayerPrefs (a JSON file "PlayerPrefs.json" under the persistent data path).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string s_file;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");
				if (s_values == null || s_file != file)
				{
					s_file = file;
					s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return s_values;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
			// Each set is written to disk at once here; Unity keeps changes in memory until Save
			// or quit.
			Save();
		}
		public static void Save()
		{
			var values = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(s_file));
			File.WriteAllText(s_file, JsonSerializer.Serialize(values));
		}
	}
}
