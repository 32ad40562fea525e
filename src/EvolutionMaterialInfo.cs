/// <summary>
/// Where an evolution material is found (key: the material id).
/// </summary>
[System.Serializable]
public class EvolutionMaterialInfo : ISetting
{
	public int material_id;
	public string info;
}
