// Engine stand-in: UnityEngine.Resources and TextAsset (text files under EngineHost.ResourcesPath; art is a blank placeholder).
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes ?? new byte[0]; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(EngineHost.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full), leaf = Path.GetFileName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, leaf + ".*").FirstOrDefault() : null;
			// Any file that is found loads as a TextAsset whenever the asked type allows it, so
			// Load(path) gives text even for a prefab, where Unity returns the asset's own type.
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(leaf, File.ReadAllBytes(file));
			if ((file != null || Directory.Exists(full)) && systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
				return new GameObject(leaf, true);
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(EngineHost.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), systemTypeInstance)).Where(o => o != null).ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
