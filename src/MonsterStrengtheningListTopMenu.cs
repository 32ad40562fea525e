using UnityEngine;

/// <summary>
/// Top menu of the strengthening base list: title, back, sort and filter, and the button that
/// switches between the monster and the equipment list.
/// </summary>
public class MonsterStrengtheningListTopMenu : TrnMonsterListTopMenuBase
{
	private MonsterStrengthening strengtheningRoot;
	private MonsterStrengthening.ViewMode listmode = MonsterStrengthening.ViewMode.CardList;
	private UILabel Label_section;
	private UILabel Label_btn_change;

	public void SetLisMode(MonsterStrengthening.ViewMode mode)
	{
		listmode = mode;
		UpdateMenu();
	}

	/// <summary>
	/// The change button names the other list; the section names the shown one.
	/// </summary>
	public void UpdateMenu()
	{
		bool equip = (listmode == MonsterStrengthening.ViewMode.EquipList);
		string btnstr = Messages.get(transform, equip ? "MonsterStrengthening.ChangeButton" : "EquipStrengthening.ChangeButton");
		string secstr = Messages.get(transform, equip ? "MonsterStrengthening.SectionTitle_Equip" : "MonsterStrengthening.SectionTitle_Unit");
		if (Label_btn_change != null && !string.IsNullOrEmpty(btnstr)) Label_btn_change.text = btnstr;
		if (Label_section != null && !string.IsNullOrEmpty(secstr)) Label_section.text = secstr;
	}

	private void OnChangeButton()
	{
		if (strengtheningRoot != null) strengtheningRoot.ListChange();
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		// The menu is a direct child of the strengthening screen and registers itself there.
		strengtheningRoot = transform.parent.GetComponent<MonsterStrengthening>();
		if (strengtheningRoot != null) strengtheningRoot.SetStrengtheningListTopMenu(this);

		var titletext = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.StrengtheningListTitle");
		if (!string.IsNullOrEmpty(titletext)) SetTitle(titletext);

		Label_section = getWidget<UILabel>("Label_section");
		UIButton ui_btn = getWidgetContainer<UIButton>("btn_change");
		if (ui_btn != null) {
			Label_btn_change = ui_btn.GetComponentInChildren<UILabel>();
			AddEventTrigger(ui_btn.gameObject, this, "OnChangeButton");
		}
	}
}
