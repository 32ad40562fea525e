/// <summary>
/// What the user confirmed to evolve into: the evolved monster's master.
/// </summary>
[System.Serializable]
public class EvolutionConfirmationData
{
	public MstMonster mst;
}
