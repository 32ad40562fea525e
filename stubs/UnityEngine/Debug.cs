// Engine stand-in: UnityEngine.Debug (log lines go to EngineHost.Log).
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		/// <summary>
		/// Fixed true here, while Unity gives false in release players.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(string level, object message) { EngineHost.Log?.Invoke(level + (message == null ? "Null" : message.ToString())); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
		/// <summary>
		/// Only logs a line, while Unity pauses the editor.
		/// </summary>
		public static void Break() { Write("", "Debug.Break"); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}
}
