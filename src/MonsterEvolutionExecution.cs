/*
 * The chosen monster and what it evolves into are shown on two cards found in awake and kept for
 * the OK request. Back goes to a method named by the caller.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Evolution panel: the monster and what it evolves into; OK sends the evolution.
/// </summary>
public class MonsterEvolutionExecution : UIControllBase
{
	private MonsterEvolution evolutionRoot;
	private MonsterJoin baseUnit;
	private EvolutionConfirmationData confirmation;
	private UICardControll baseCard;
	private UICardControll evolvedCard;
	private GameObject backTarget;
	private string backMethod;

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	public void SetReceiver(MonsterEvolution root)
	{
		evolutionRoot = root;
	}

	public void SetBackButtonMethod(GameObject target, string method)
	{
		backTarget = target;
		backMethod = method;
	}

	public void SetUnitData(MonsterJoin mj, EvolutionConfirmationData data)
	{
		baseUnit = mj;
		confirmation = data;
		// The cards are null until awakeControll has run; data set before then is kept for OK but
		// not shown.
		if (baseCard != null) baseCard.monsterJoin = mj;
		if (evolvedCard != null) evolvedCard.mstMonster = data != null ? data.mst : null;
	}

	void OnOkButton()
	{
		// OK does nothing until a receiver, an owned monster and a target master are all set; the
		// request carries the owned id and that master.
		if (evolutionRoot == null || baseUnit == null || baseUnit.trn == null || confirmation == null) return;
		evolutionRoot.ReqEvolveInventory(baseUnit.trn.id, confirmation.mst);
	}

	void OnBackButton()
	{
		if (backTarget && !string.IsNullOrEmpty(backMethod)) backTarget.SendMessage(backMethod);
	}

	protected override void awakeControll()
	{
		// The first card of the panel is the monster, the second what it evolves into.
		var cards = GetComponentsInChildren<Transform>(true).Where(c => c.name == "UI_parts_card").ToArray();
		// With fewer than two such cards, the missing one stays null and SetUnitData skips it.
		if (cards.Length > 0) baseCard = cards[0].gameObject.AddComponent<UICardControll>();
		if (cards.Length > 1) evolvedCard = cards[1].gameObject.AddComponent<UICardControll>();
		var b = getWidgetContainer<UIButton>("btn_ok");
		if (b != null) AddEventTrigger(b.gameObject, this, "OnOkButton");
		b = getWidgetContainer<UIButton>("btn_back");
		if (b != null) AddEventTrigger(b.gameObject, this, "OnBackButton");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
