/// <summary>
/// The user's monsters; not fetched on its own, the data arrives through GetAllUserDataList.
/// </summary>
public class LoadJsons_TrnMonster : ILoadJsonUserDefault<TrnMonster>
{
	public override bool isLoadable()
	{
		return false;
	}
}
