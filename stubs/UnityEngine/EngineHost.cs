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
			OnMainThread(() =>
			{
				EngineScene.Clear();
				EngineCoroutines.Clear();
				WWW.AbortAll();
				Time.Reset();
			});
		}

		// The engine runs every script on its one main thread (a coroutine may hold a lock across
		// frames): the host's calls run there, whichever thread makes them.
		static readonly System.Collections.Concurrent.BlockingCollection<Action> s_work = new System.Collections.Concurrent.BlockingCollection<Action>();
		static System.Threading.Thread s_main;
		public static void OnMainThread(Action action)
		{
			if (System.Threading.Thread.CurrentThread == s_main) { action(); return; }
			lock (s_work)
			{
				if (s_main == null)
				{
					s_main = new System.Threading.Thread(() => { foreach (var a in s_work.GetConsumingEnumerable()) a(); }, 64 << 20) { IsBackground = true, Name = "Engine main thread" };
					s_main.Start();
				}
			}
			System.Runtime.ExceptionServices.ExceptionDispatchInfo failed = null;
			using (var done = new System.Threading.ManualResetEventSlim())
			{
				s_work.Add(() =>
				{
					try { action(); }
					catch (Exception e) { failed = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e); }
					finally { done.Set(); }
				});
				done.Wait();
			}
			failed?.Throw();
		}

		public static void Frame() { OnMainThread(FrameOnMainThread); }

		static void FrameOnMainThread()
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

		/// <summary>The pointer's screen point (Input.mousePosition).</summary>
		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		/// <summary>The device's key pressed down for the next frame alone (the back key is Escape), and that frame run.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
			Frame();
		}

		/// <summary>The app sent to the background (paused) or back: each running script's OnApplicationFocus and OnApplicationPause, in the device's order.</summary>
		public static void ApplicationPause(bool paused)
		{
			if (System.Threading.Thread.CurrentThread != s_main) { OnMainThread(() => ApplicationPause(paused)); return; }
			foreach (var name in paused ? new[] { "OnApplicationFocus", "OnApplicationPause" } : new[] { "OnApplicationPause", "OnApplicationFocus" })
				SendToAll(name, name == "OnApplicationPause" ? paused : !paused);
		}

		/// <summary>The app closed: each running script's OnApplicationQuit.</summary>
		public static void Quit() { OnMainThread(() => SendToAll("OnApplicationQuit", null)); }

		static void SendToAll(string name, object value)
		{
			foreach (var mb in EngineScene.Behaviours.ToArray())
			{
				if (!EngineScene.Runnable(mb)) continue;
				var m = EngineMessages.Find(mb.GetType(), name, 1);
				if (m != null) EngineMessages.Invoke(mb, m, value);
			}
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
				// A toggle's or a slider's value, as the screen would show it.
				else if (c.GetType().GetProperty("value")?.GetValue(c) is object v && (v is bool || v is float)) sb.Append('=').Append(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
			}
			sb.AppendLine();
			foreach (var ch in t.m_children.ToArray()) DumpTree(ch, depth + 1, sb);
		}

		// Where siblings share a name (the lists a screen makes from one prefab), the first whose path goes on to the end, active ones first.
		public static GameObject FindPath(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var r in EngineScene.Roots.ToArray())
			{
				if (r.name != parts[0]) continue;
				var t = Resolve(r, parts, 1);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		static Transform Resolve(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t;
			foreach (var c in t.m_children.OrderBy(c => !c.m_gameObject.activeSelf).ToArray())
			{
				// A name with slashes (a wave's enemy, "Enemy:1/Enemy_1/wave.1") takes as many parts.
				int n = c.name.Split('/').Length;
				if (i + n > parts.Length || c.name != string.Join("/", parts, i, n)) continue;
				var found = Resolve(c, parts, i + n);
				if (found != null) return found;
			}
			return null;
		}
	}
}
