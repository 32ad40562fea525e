/// <summary>
/// Master of the quest maps (categories).
/// </summary>
public class LoadJsons_QuestCategList : ILoadJsonUserDefault<QuestCategList>
{
}
