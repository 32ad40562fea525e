/// <summary>
/// The user's items; not fetched on its own, the data arrives through GetAllUserDataList.
/// </summary>
public class LoadJsons_GetItemUserData : ILoadJsonUserDefault<GetItemUserData>
{
	public override bool isLoadable()
	{
		return false;
	}
}
