/// <summary>
/// Loads the prefab list of a quest location.
/// </summary>
public class LoadXmls_Questsetting : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.Quest;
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
