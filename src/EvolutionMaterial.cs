/*
 * Extends the item row with quest info and fetches a row by numeric id, which becomes the string
 * key; for example, 101 looks up "101".
 */
using LitJson;

public class LoadJsons_EvolutionMaterial:ILoadJsonUserDefault<EvolutionMaterial>
{
}


[System.Serializable]
public class EvolutionMaterial:MstItem
{

	public string quest_info;
}

public class EvolutionMaterialGetter : ISettingGetter<EvolutionMaterial>
{
	public static EvolutionMaterial GetEvolutionMaterial(int evolutionMaterialId)
	{
		return ILoadJsonUserDefault<EvolutionMaterial>.GetInstance().Get(evolutionMaterialId.ToString());
	}
}
