using UnityEngine;
using LitJson;

/// <summary>
/// List of the owned monsters that can evolve, each marked so; a tap asks to evolve it, a long
/// press shows its detail.
/// </summary>
public class MonsterEvolutionList : TrnMonsterListBase
{
	private MonsterEvolution evolutionRoot;

	public void SetReceiver(MonsterEvolution root)
	{
		evolutionRoot = root;
	}

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	/// <summary>
	/// The master of the monster this one evolves into, or null.
	/// </summary>
	static MstMonster evolvedMst(MonsterJoin mj)
	{
		if (mj == null || mj.trn == null) return null;
		string id = InventoryEvolutionGetter.GetEvolutionInventoryId(mj.trn.inventoryId.ToString());
		return string.IsNullOrEmpty(id) ? null : ISettingGetter<JsonData, MstMonster>.table(id);
	}

	protected override bool CheckFilter(MonsterJoin mj)
	{
		return base.CheckFilter(mj) && evolvedMst(mj) != null;
	}

	protected override void CardBaseSetting(ref CardObjBase cardBase)
	{
		base.CardBaseSetting(ref cardBase);
		if (cardBase.uiCardControll != null) {
			cardBase.uiCardControll.SetEvolutionMark(true, true, 1f);
		}
	}

	protected override void OnCardClick(UICardControll ucc)
	{
		var mst = evolvedMst(ucc.monsterJoin);
		if (evolutionRoot != null && mst != null) {
			ucc.UpdateNewMark();
			UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
			evolutionRoot.SelectUnitEvolution(ucc.monsterJoin, new EvolutionConfirmationData { mst = mst });
		}
	}

	protected override void OnCardLongPress(UICardControll ucc)
	{
		if (evolutionRoot != null && ucc.monsterJoin != null && ucc.monsterJoin.trn != null) {
			ucc.UpdateNewMark();
			UpdateCardNewFlag(ucc.monsterJoin.trn.inventoryId);
			evolutionRoot.SelectUnitDetail(ucc.monsterJoin, NormalCardDetail.ViewMode.Evolution);
		}
	}

	protected override void awakeControll() { base.awakeControll(); }
	protected override void startControll() { base.startControll(); }
	protected override void updateControll() { base.updateControll(); }
	protected override void destroyControll() { base.destroyControll(); }
}
