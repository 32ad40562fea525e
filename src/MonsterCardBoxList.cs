using UnityEngine;

/// <summary>
/// List of the monster box: every owned monster; a tap or a long press opens the card's detail in
/// the card box mode.
/// </summary>
public class MonsterCardBoxList : TrnMonsterListBase
{
	private MonsterCardBox cardBoxRoot;

	public void SetReceiver(MonsterCardBox root)
	{
		cardBoxRoot = root;
	}

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	protected override void OnCardClick(UICardControll ucc)
	{
		if (cardBoxRoot != null && ucc.monsterJoin != null && ucc.monsterJoin.trn != null) {
			ucc.UpdateNewMark();
			UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
			cardBoxRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.CardBox);
		}
	}

	protected override void OnCardLongPress(UICardControll ucc)
	{
		OnCardClick(ucc);
	}
}
