using System;

/// <summary>
/// The light and fog of one kind of scene (key: a keys name).
/// </summary>
[Serializable]
public class SceneRenderSettings : ISetting
{
	public enum keys
	{
		normal,
		battle,
	}

	public Unity_RenderSettings render = new Unity_RenderSettings();

	public void Execute()
	{
		render.Execute();
	}
}
