using UnityEngine;

/// <summary>
/// Device paths of the application.
/// </summary>
public static class PluginAndroid
{
	public static string GetFilesDirPath()
	{
		return Application.persistentDataPath;
	}
}
