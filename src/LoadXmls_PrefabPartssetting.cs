/// <summary>
/// Loads a prefab parts file included by a prefab list.
/// </summary>
public class LoadXmls_PrefabPartssetting : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.PrefabParts;
	}

	protected override string getfilename(string name)
	{
		loadname = name;
		return LoaderSetting_Method.getApiPath(name, getStreamType());
	}

	public override void Load()
	{
		Load(loadname);
	}
}
