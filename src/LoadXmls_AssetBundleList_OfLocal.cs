/// <summary>
/// Loads the asset bundle list shipped with the application.
/// </summary>
public class LoadXmls_AssetBundleList_OfLocal : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.AssetBundleList_Of_Local;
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
