// Engine stand-in: UnityEngine.Time (frame clock advanced by EngineHost.Frame by a fixed step).
namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// This follows the stepped frame clock, not wall time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
