/*
 * Shows the material count for the material list and relays its OK and reset buttons. SetLisMode
 * picks which list it speaks for: the equipment list in MaterialEquipList mode, otherwise the
 * monster list, both given by SetReceiver. ReqUpdateListMenu counts the marks that hold a frame or
 * card and enables OK and reset only when at least one is picked.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Top menu of the material list (monsters or equipment): how many materials are picked out of
/// the most allowed, OK to use them and reset to drop them.
/// </summary>
public class MonsterStrengtheningMaterialListTopMenu : TrnMonsterListTopMenuBase
{
	private MonsterStrengthening strengtheningRoot;
	private MonsterStrengtheningList unitList;
	private EquipStrengtheningList equipList;
	private MonsterStrengthening.ViewMode listmode = MonsterStrengthening.ViewMode.MaterialList;
	private UILabel Label_num;
	private GameObject btn_ok;
	private GameObject btn_reset;

	public void SetReceiver(MonsterStrengthening root, MonsterStrengtheningList list, EquipStrengtheningList equiplist)
	{
		strengtheningRoot = root;
		unitList = list;
		equipList = equiplist;
	}

	public void SetLisMode(MonsterStrengthening.ViewMode mode)
	{
		listmode = mode;
	}

	bool isEquip { get { return listmode == MonsterStrengthening.ViewMode.MaterialEquipList; } }

	int selectedCount()
	{
		if (isEquip) {
			// Marks without an equipment frame or card are not counted; a missing list or mark
			// list counts as zero.
			return (equipList != null && equipList.GetSelectMark() != null) ? equipList.GetSelectMark().Count(c => c.uiEquipFrame != null) : 0;
		}
		return (unitList != null && unitList.GetSelectMark() != null) ? unitList.GetSelectMark().Count(c => c.uiCardControll != null) : 0;
	}

	public void ReqUpdateListMenu()
	{
		int num = selectedCount();
		// With a limit of 5, three picked materials read 3/5 and enable both buttons.
		if (Label_num != null) Label_num.text = string.Format("{0}/{1}", num, MonsterStrengthening.material_max);
		SetOkButtonEnable(0 < num);
		SetResetButtonEnable(0 < num);
	}

	public void SetOkButtonEnable(bool flag)
	{
		if (btn_ok != null) SetButtonEnable(btn_ok, flag);
	}

	public void SetResetButtonEnable(bool flag)
	{
		if (btn_reset != null) SetButtonEnable(btn_reset, flag);
	}

	private void OnOkButton()
	{
		if (isEquip) {
			// OK only reaches the list for the current mode; this menu does no check of its own.
			if (equipList != null) equipList.SendMessage("OnOkButton");
		} else if (unitList != null) {
			unitList.SendMessage("OnOkButton");
		}
	}

	private void OnResetButton()
	{
		if (isEquip) {
			if (equipList != null) equipList.OnResetButton();
		} else if (unitList != null) {
			unitList.OnResetButton();
		}
		// The count and buttons are refreshed after a reset so the label shows the list's new
		// state at once.
		ReqUpdateListMenu();
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		var titletext = Messages.get(LocationEntityBase<Lobby_Monster>.getInstance().transform, "Monster.MaterialListTitle");
		if (!string.IsNullOrEmpty(titletext)) SetTitle(titletext);

		Label_num = getWidget<UILabel>("Label_num");
		UIButton ui_btn = getWidgetContainer<UIButton>("btn_ok");
		if (ui_btn != null) {
			btn_ok = ui_btn.gameObject;
			AddEventTrigger(btn_ok, this, "OnOkButton");
		}
		ui_btn = getWidgetContainer<UIButton>("btn_reset");
		if (ui_btn != null) {
			btn_reset = ui_btn.gameObject;
			AddEventTrigger(btn_reset, this, "OnResetButton");
		}
	}
}
