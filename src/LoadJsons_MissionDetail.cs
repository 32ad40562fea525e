/// <summary>
/// Master of the missions and their texts.
/// </summary>
public class LoadJsons_MissionDetail : ILoadJsonUserDefault<MissionDetail>
{
}
