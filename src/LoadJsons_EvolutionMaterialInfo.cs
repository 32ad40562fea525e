/// <summary>
/// Master of where each evolution material is found.
/// </summary>
public class LoadJsons_EvolutionMaterialInfo : ILoadJsonUserDefault<EvolutionMaterialInfo>
{
}
