/// <summary>
/// Reads the "common" row of the master defines.
/// </summary>
public class MstDefinesGetter : ISettingGetter<MstDefines>
{
	public static MstDefines GetCommon()
	{
		return table("common");
	}
}
