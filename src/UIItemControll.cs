using UnityEngine;

/// <summary>
/// Frame of one item prize, beside UICardControll (monsters) and UIEquipFrame (equipment): the
/// widgets named by setWidget are shown, and the prize is kept as the other frames keep theirs.
/// </summary>
public class UIItemControll : UIControllBase
{
	private PrizeData prize;

	public void setWidget(string[] names)
	{
		foreach (var name in names)
		{
			var t = findTransform(name);
			if (t != null) { NGUITools.SetActive(t.gameObject, true); }
		}
	}

	public void setPrize(PrizeData p)
	{
		prize = p;
	}
}
