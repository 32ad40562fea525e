// Engine stand-in: the host API (the engine's player loop), used by the Player and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float DeltaTime = 1f / 30f;
		public static Action<string> Log = Console.WriteLine;
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");

		public static IEnumerable<GameObject> RootObjects { get { return EngineScene.Roots.Select(t => t.gameObject).Where(g => g).ToArray(); } }

		public static void Reset()
		{
			EngineScene.Clear();
			EngineCoroutines.Clear();
			WWW.AbortAll();
			Time.Reset();
		}

		public static void Frame()
		{
			WWW.Poll(DeltaTime);
			Time.Advance(DeltaTime);
			Input.NextFrame();
			foreach (var mb in EngineScene.Behaviours.ToArray()) if (mb.m_started && EngineScene.Runnable(mb)) EngineScene.Call(mb, "FixedUpdate");
			EngineCoroutines.Run(EnginePhase.Fixed);
			foreach (var mb in EngineScene.Behaviours.ToArray())
				if (!mb.m_started && EngineScene.Runnable(mb)) { mb.m_started = true; EngineScene.Call(mb, "Start"); }
			foreach (var mb in EngineScene.Behaviours.ToArray()) if (mb.m_started && EngineScene.Runnable(mb)) EngineScene.Call(mb, "Update");
			EngineScene.RunInvokes();
			EngineCoroutines.Run(EnginePhase.Update);
			Animation.AdvanceAll(Time.deltaTime);
			foreach (var mb in EngineScene.Behaviours.ToArray()) if (mb.m_started && EngineScene.Runnable(mb)) EngineScene.Call(mb, "LateUpdate");
			EngineCoroutines.Run(EnginePhase.EndOfFrame);
			EngineScene.RunPendingDestroys(false);
		}

		/// <summary>The device's key pressed down for the next frame alone (the back key is Escape), and that frame run.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
			Frame();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++) Frame();
			return done();
		}

		public static string Dump()
		{
			var sb = new StringBuilder();
			foreach (var t in EngineScene.Roots.ToArray()) DumpTree(t, 0, sb);
			return sb.ToString();
		}
		static void DumpTree(Transform t, int depth, StringBuilder sb)
		{
			var g = t.gameObject;
			sb.Append(new string(' ', depth * 2)).Append(g.name).Append(g.activeSelf ? "" : " [inactive]").Append(" :");
			foreach (var c in g.m_components) if (!(c is Transform)) {
				sb.Append(' ').Append(c.GetType().Name).Append(c is Behaviour b && !b.enabled ? "(disabled)" : "");
				// A widget's text (a label's), as the screen would show it.
				if (c.GetType().GetProperty("text")?.GetValue(c) is string text && text.Length > 0) sb.Append("=\"").Append(text.Replace("\n", " ")).Append('"');
			}
			sb.AppendLine();
			foreach (var ch in t.m_children.ToArray()) DumpTree(ch, depth + 1, sb);
		}

		public static GameObject FindPath(string path)
		{
			var parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (var r in EngineScene.Roots.ToArray())
			{
				if (r.name != parts[0]) continue;
				var t = parts.Length == 1 ? r : r.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			return null;
		}
	}
}
