/// <summary>
/// The effect text of a training card, by its monster id; empty when there is none.
/// </summary>
public class CardExplaineGetter : ISettingGetter<CardExplaine>
{
	public static string GetCardExplaine(string index)
	{
		var row = GetAll();
		CardExplaine c;
		return (row.TryGetValue(index, out c) && c.explaine != null) ? c.explaine : string.Empty;
	}
}
