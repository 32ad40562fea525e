using UnityEngine;

/// <summary>
/// Reads a setting's text value as a number, vector or tween method (ILoadJsonsUserConverter as extensions).
/// </summary>
public static class SettingStringExtension
{
	public static float ParseFloat(this string value) { return ILoadJsonsUserConverter.ParseFloat(value); }
	public static Vector3 ParseVector3(this string value) { return ILoadJsonsUserConverter.ParseVector3(value); }
	public static UITweener.Method ParseTweener(this string value) { return ILoadJsonsUserConverter.ParseTweener(value); }
}
