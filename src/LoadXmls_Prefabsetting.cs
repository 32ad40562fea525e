/// <summary>
/// Loads the prefab list (UriOfPrefab) of a location.
/// </summary>
public class LoadXmls_Prefabsetting : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.Prefab;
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
