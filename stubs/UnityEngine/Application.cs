// Engine stand-in: UnityEngine.Application (paths from EngineHost, no scenes: LoadLevel unloads the current objects).
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public sealed class Application
	{
		static string Dir(string path) { Directory.CreateDirectory(path); return path.Replace('\\', '/'); }
		public static string persistentDataPath { get { return Dir(EngineHost.PersistentDataPath); } }
		public static string temporaryCachePath { get { return Dir(Path.Combine(EngineHost.PersistentDataPath, "cache")); } }
		public static string streamingAssetsPath { get { return EngineHost.StreamingAssetsPath.Replace('\\', '/'); } }
		public static string dataPath { get { return EngineHost.DataPath.Replace('\\', '/'); } }
		/// <summary>
		/// Always LinuxPlayer, whatever machine runs it, where Unity reports the platform that is
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }

		public static void LoadLevel(string name) { EngineScene.UnloadScene(); }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		/// <summary>
		/// Loads nothing and leaves the scene as it is, unlike Unity, which adds the named scene's
		/// objects.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return new AsyncOperation(); }
	}
}
