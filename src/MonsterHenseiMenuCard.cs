using UnityEngine;

/// <summary>
/// A member slot of a team page: holds the monster in it and passes taps on its card to the team
/// screen.
/// </summary>
public class MonsterHenseiMenuCard : UIControllBase
{
	protected MonsterHenseiMenu henseiMenu;
	GameObject buttonTarget;
	string clickMethod;
	string longpressMethod;
	MonsterJoin _monsterJoin;
	UICardControll _card;

	public MonsterJoin monsterJoin { get { return _monsterJoin; } }

	UICardControll card {
		get {
			if (_card == null) {
				_card = GetComponentInChildren<UICardControll>();
				if (_card != null) {
					_card.SetButtonMethod(gameObject, "OnCardClick", "OnCardLongPress");
				}
			}
			return _card;
		}
	}

	public void SetHenseiMenu(MonsterHenseiMenu menu)
	{
		henseiMenu = menu;
	}

	public void SetButtonMethod(GameObject target, string clickmethod, string longpressmethod)
	{
		buttonTarget = target;
		clickMethod = clickmethod;
		longpressMethod = longpressmethod;
	}

	public void SetCardInfo(MonsterJoin mj)
	{
		_monsterJoin = mj;
		if (card != null) {
			card.monsterJoin = mj;
		}
	}

	/// <summary>
	/// Puts mj in this slot; when mj already stands in another slot of the same team, that slot
	/// takes this slot's former monster.
	/// </summary>
	public void SetCardInfoWithReplacement(MonsterJoin mj)
	{
		if (mj != null && mj.trn != null && henseiMenu != null) {
			foreach (var other in henseiMenu.GetMemberCard()) {
				if (other != null && other != this && other.monsterJoin != null && other.monsterJoin.trn != null
					&& other.monsterJoin.trn.userInventoryId == mj.trn.userInventoryId) {
					other.SetCardInfo(_monsterJoin);
					break;
				}
			}
		}
		SetCardInfo(mj);
	}

	public void UpdateMark()
	{
		if (card != null) {
			card.UpdateMark();
		}
	}

	void OnCardClick(UICardControll ucc)
	{
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod)) {
			buttonTarget.SendMessage(clickMethod, this);
		}
	}

	void OnCardLongPress(UICardControll ucc)
	{
		if (buttonTarget && !string.IsNullOrEmpty(longpressMethod)) {
			buttonTarget.SendMessage(longpressMethod, this);
		}
	}

	protected override void awakeControll()
	{
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
	}

	protected override void destroyControll()
	{
	}
}
