// Engine stand-in: UnityEngine.AssetBundle, its requests and Caching (art is a blank placeholder; a text asset is the bundle's bytes).
// A placeholder bundle's file is its name on the first line, then a line for each model that holds
// animation clips: "resource clip:length[:loop] ..." (blank clips: no curves, a length; the first is
// the model's default clip and plays as the model becomes active); a bare name is a joint, a child
// of the model ("a/b" a chain of them, "name+Type" with that component); "+Type" a component of the
// model itself; "from>trigger>to" a transition of its Animator's controller (the first one's state is
// the default). A line "+AudioClip name:length ..." lists the bundle's blank sound clips (a name and
// a length each), which LoadAll gives with the main asset.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get { return asset == null ? new Object[0] : new[] { asset }; } }
	}

	public sealed class AssetBundle : Object
	{
		byte[] m_data;
		Object m_main;

		internal AssetBundle(string name, byte[] data) { this.name = name; m_data = data; }

		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path)) : null;
		}
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = binary == null || binary.Length == 0 ? null : new AssetBundle("", binary) };
		}

		public Object mainAsset
		{
			get
			{
				if (m_main == null) m_main = m_data != null && m_data.Length > 0 ? (Object)new TextAsset(name, m_data) : new GameObject(name, true);
				return m_main;
			}
		}
		public bool Contains(string name) { return true; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type)
		{
			if (type == typeof(TextAsset)) return m_data != null && m_data.Length > 0 ? new TextAsset(name, m_data) : null;
			if (type.IsAssignableFrom(typeof(GameObject))) return Placeholder(name);
			// A component (an atlas, a font): the one on the blank placeholder's root, as a prefab's.
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Placeholder(name).AddComponent(type);
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Component).IsAssignableFrom(type))
			{
				var o = (Object)Activator.CreateInstance(type);
				o.name = name;
				return o;
			}
			return null;
		}
		GameObject Placeholder(string resource)
		{
			var go = new GameObject(resource, true);
			string text = m_data == null ? "" : Encoding.UTF8.GetString(m_data);
			string[] line = text.Split('\n').Select(l => l.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)).FirstOrDefault(l => l.Length > 1 && l[0] == resource);
			if (line == null) return go;
			var anim = line.Skip(1).Any(c => c.Contains(':')) ? go.AddComponent<Animation>() : null;
			foreach (var c in line.Skip(1))
			{
				// "from>trigger>to": a transition of the model's Animator controller.
				if (c.Contains('>'))
				{
					string[] t = c.Split('>');
					(go.GetComponent<Animator>() ?? go.AddComponent<Animator>()).AddTransition(t[0], t[1], t[2]);
					continue;
				}
				// A name without a length is a joint, a child of the model ("name+Type+..." with those
				// components); "+Type" alone is a component of the model itself.
				if (!c.Contains(':'))
				{
					string[] j = c.Split('+');
					var joint = go;
					// A path ("a/b/c") is a chain of joints.
					foreach (var part in j[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
					{
						var t = joint.transform.Find(part);
						if (t == null) { t = new GameObject(part).transform; t.parent = joint.transform; }
						joint = t.gameObject;
					}
					// A renderer of the art holds its (blank) material.
					foreach (var type in j.Skip(1)) { if (joint.AddComponent(type) is Renderer r) r.material = new Material((Shader)null); }
					continue;
				}
				string[] p = c.Split(':');
				var clip = new AnimationClip { name = p[0], length = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture), wrapMode = p.Length > 2 && p[2] == "loop" ? WrapMode.Loop : WrapMode.Default };
				anim.AddClip(clip, clip.name);
				if (anim.clip == null) anim.clip = clip;
			}
			return go;
		}
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { asset = Load(name, type) }; }
		public Object[] LoadAll()
		{
			string text = m_data == null ? "" : Encoding.UTF8.GetString(m_data);
			var clips = text.Split('\n').Select(l => l.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 1 && l[0] == "+AudioClip")
				.SelectMany(l => l.Skip(1)).Select(c => c.Split(':')).Select(p => (Object)new AudioClip { name = p[0], length = float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) });
			return new[] { mainAsset }.Concat(clips).ToArray();
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_main != null) m_main.m_destroyed = true;
			m_destroyed = true;
		}
	}

	public sealed class Caching
	{
		static string Dir { get { return Path.Combine(EngineHost.PersistentDataPath, "UnityCache"); } }
		internal static string FileOf(string url, int version)
		{
			// Keyed by the file name of the address, as the engine does: a file:// address and its
			// plain path are the same entry.
			var h = SHA1.HashData(Encoding.UTF8.GetBytes(url.Split('?')[0].Split('/').Last()));
			return Path.Combine(Dir, Convert.ToHexString(h) + "_" + version);
		}
		public static bool ready { get { return true; } }
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
		public static long spaceOccupied { get { return Directory.Exists(Dir) ? new DirectoryInfo(Dir).GetFiles().Sum(f => f.Length) : 0L; } }
		public static long spaceFree { get { return Math.Max(0L, maximumAvailableDiskSpace - spaceOccupied); } }
		public static bool CleanCache()
		{
			if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
			return true;
		}
		public static bool IsVersionCached(string url, int version) { return File.Exists(FileOf(url, version)); }
		public static bool MarkAsUsed(string url, int version)
		{
			var f = FileOf(url, version);
			if (!File.Exists(f)) return false;
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow);
			return true;
		}
	}
}
