// Engine stand-in: Screen and device information, for a 640x1136 portrait phone.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		/// <summary>
		/// The size changes at once and the other arguments are ignored, while Unity applies a new
		/// resolution when the frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { width = w; height = h; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is fixed text, while Unity reports the device's real graphics API.
		/// </summary>
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0 (stand-in)"; } }
	}

	// The old device-settings class: the OS version is the host's.
	public static class iPhoneSettings
	{
		public static string systemVersion { get { return System.Environment.OSVersion.Version.ToString(); } }
	}
}
