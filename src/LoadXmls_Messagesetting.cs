/// <summary>
/// Loads a message text file (Message_ or, for event sequences, Txt_) for a message table.
/// </summary>
public class LoadXmls_Messagesetting : ILoadXmlUser
{
	public LoaderSetting.pathType type = LoaderSetting.pathType.Messages;

	public override LoaderSetting.pathType getStreamType()
	{
		return type;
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
