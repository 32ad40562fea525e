/// <summary>
/// Setting of the scene's light and fog for each kind of scene; Set applies one and keeps it as the
/// last.
/// </summary>
public class LoadJsons_SceneRenderSettings : ILoadJsonUserDefault<SceneRenderSettings>
{
	static SceneRenderSettings last;

	public static SceneRenderSettings GetLastSetting()
	{
		return last;
	}

	public static void Set(SceneRenderSettings.keys key)
	{
		Set(key.ToString());
	}

	public static void Set(string key)
	{
		var loader = GetInstance();
		var setting = loader == null ? null : loader.Get<SceneRenderSettings>(key);
		if (setting == null) {
			Debug.LogWarning("SceneRenderSettings missing {0}", key);
			return;
		}
		setting.Execute();
		last = setting;
	}
}
