/// <summary>
/// Loads the asset bundle list from the server.
/// </summary>
public class LoadXmls_AssetBundleList : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.AssetBundleList_Of_WWW;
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
