/// <summary>
/// The effect text of one training card (key: its monster id).
/// </summary>
[System.Serializable]
public class CardExplaine : ISetting
{
	public string explaine;
}
