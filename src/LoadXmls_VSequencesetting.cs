/// <summary>
/// Loads the event sequence (Adv) file of a VSequence location.
/// </summary>
public class LoadXmls_VSequencesetting : ILoadXmlUser
{
	public override LoaderSetting.pathType getStreamType()
	{
		return LoaderSetting.pathType.VSequence;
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
