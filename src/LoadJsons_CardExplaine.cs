/// <summary>
/// Master of the training cards' effect texts.
/// </summary>
public class LoadJsons_CardExplaine : ILoadJsonUserDefault<CardExplaine>
{
}
