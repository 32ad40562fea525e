/*
 * Runs the top of the team screen. On awake it finds the parent team screen, registers itself
 * there and wires the OK, reset, main team, next and prev buttons, whose taps go to that screen as
 * named messages. The team pages are found lazily among its children, inactive ones too, and each
 * page gets the screen as its receiver. Pages are addressed by index, and showing one hides the
 * rest and reports the index back to the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Top of the team screen: one page (MonsterHenseiMenu) per team, the page shown, and the OK,
/// reset, main team and page buttons, whose taps go to the team screen.
/// </summary>
public class MonsterHenseiTopMenu : UIControllBase
{
	MonsterHensei henseiRoot;
	List<MonsterHenseiMenu> menus = new List<MonsterHenseiMenu>();
	GameObject btn_ok;
	GameObject btn_reset;
	bool okEnable;

	public void SetView(bool flag)
	{
		NGUITools.SetActive(gameObject, flag);
	}

	List<MonsterHenseiMenu> Menus {
		get {
			// The lookup runs only while the list is empty, so with no pages it searches again on
			// every access; pages found once are kept afterwards.
			if (menus.Count == 0) {
				menus = GetComponentsInChildren<MonsterHenseiMenu>(true).ToList();
				if (henseiRoot != null) {
					menus.ForEach(c => c.SetReceiver(henseiRoot));
				}
			}
			return menus;
		}
	}

	public MonsterHenseiMenu GetMonsterHenseiMenu(int id)
	{
		// An index out of range gives null; with five pages, both -1 and 5 return null, and
		// callers then do nothing.
		return (0 <= id && id < Menus.Count) ? Menus[id] : null;
	}

	public List<MonsterHenseiMenu> GetAllMonsterHenseiMenu()
	{
		return Menus;
	}

	public void SetDeckData(DeckData deck, int index, List<MonsterJoin> mjlist, List<EquipJoin> ejlist)
	{
		var mhm = GetMonsterHenseiMenu(index);
		if (mhm != null && deck != null) {
			mhm.SetAllCard(deck.deckData, deck.equip_deck_data, mjlist, ejlist);
		}
	}

	public bool SetDeckDataFinish(int index)
	{
		var mhm = GetMonsterHenseiMenu(index);
		// A missing page counts as finished, so a wait on this flag does not stall on a bad index.
		return mhm == null || mhm.isRead;
	}

	/// <summary>
	/// Shows the page of the team index alone and tells the team screen which team is shown.
	/// </summary>
	public void SetCenterItem(int index)
	{
		for (int i = 0; i < Menus.Count; i++) {
			NGUITools.SetActive(Menus[i].gameObject, i == index);
		}
		if (henseiRoot != null) {
			henseiRoot.SendMessage("OnSetDeckIndex", index);
		}
	}

	public void MarkResetAllCard()
	{
		foreach (var mhm in Menus) {
			foreach (var card in mhm.GetMemberCard()) {
				if (card != null) {
					card.UpdateMark();
				}
			}
		}
	}

	public void UpdateMainTeamButtonAll()
	{
		// Without the team screen, the first page is taken as the main team.
		int main = henseiRoot != null ? henseiRoot.getMainDeckIndex() : 0;
		for (int i = 0; i < Menus.Count; i++) {
			Menus[i].SetMainTeamToggle(i == main);
		}
	}

	public void SetOkButtonEnable(bool flag)
	{
		// The flag is kept even when there is no OK button, so GetOkButtonEnable reports the last
		// requested state.
		okEnable = flag;
		if (btn_ok != null) {
			SetButtonEnable(btn_ok, flag);
		}
	}

	public bool GetOkButtonEnable()
	{
		return okEnable;
	}

	public void SetResetButtonEnable(bool flag)
	{
		if (btn_reset != null) {
			SetButtonEnable(btn_reset, flag);
		}
	}

	void sendRoot(string method)
	{
		if (henseiRoot != null) {
			henseiRoot.SendMessage(method);
		}
	}

	void OnOkButton() { sendRoot("OnSetDeckData"); }
	void OnResetButton() { sendRoot("OnMemberReset"); }
	void OnMainTeamButton() { sendRoot("ReqSetNowMainDeck"); }
	void OnNextButton() { sendRoot("OnMenuNextPage"); }
	void OnPrevButton() { sendRoot("OnMenuPrevPage"); }

	GameObject button(string name, string method)
	{
		var b = getWidgetContainer<UIButton>(name);
		if (b == null) {
			return null;
		}
		AddEventTrigger(b.gameObject, this, method);
		return b.gameObject;
	}

	protected override void awakeControll()
	{
		// The menu is a direct child of the team screen and registers itself there.
		henseiRoot = transform.parent.GetComponent<MonsterHensei>();
		if (henseiRoot != null) {
			henseiRoot.SetHenseiTopMenu(this);
		}
		btn_ok = button("btn_ok", "OnOkButton");
		btn_reset = button("btn_reset", "OnResetButton");
		button("btn_main", "OnMainTeamButton");
		button("btn_next", "OnNextButton");
		button("btn_prev", "OnPrevButton");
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
