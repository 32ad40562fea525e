using UnityEngine;

/// <summary>
/// Keeps a camera at the game's screen aspect (LoaderSetting's manual width and height),
/// letterboxing the rest of the screen.
/// </summary>
public class AspectUtility : MonoBehaviour
{
	public bool isScaled;

	/// <summary>
	/// The viewport rect that fits the game's aspect in a screen of the given size.
	/// </summary>
	public static Rect calcScreenAspect(float width, float height)
	{
		var setting = LoaderSetting.instance;
		if (setting == null || width <= 0f || height <= 0f || setting.screen_manualWidth <= 0 || setting.screen_manualHeight <= 0) {
			return new Rect(0f, 0f, 1f, 1f);
		}
		float target = (float)setting.screen_manualWidth / setting.screen_manualHeight;
		float screen = width / height;
		if (screen > target) {
			float w = target / screen;
			return new Rect((1f - w) / 2f, 0f, w, 1f);
		}
		float h = screen / target;
		return new Rect(0f, (1f - h) / 2f, 1f, h);
	}

	void Start()
	{
		var cam = GetComponent<Camera>();
		if (cam != null) {
			cam.rect = calcScreenAspect(Screen.width, Screen.height);
		}
		isScaled = true;
	}
}
