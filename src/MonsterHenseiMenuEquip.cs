using UnityEngine;

/// <summary>
/// An equipment slot of a team page: holds the equipment in it (shown on its accessory frame)
/// and passes taps to the team screen.
/// </summary>
public class MonsterHenseiMenuEquip : UIControllBase
{
	protected MonsterHenseiMenu henseiMenu;
	GameObject buttonTarget;
	string clickMethod;
	string longpressMethod;
	EquipJoin _equipJoin;

	/// <summary>
	/// Equipment kind the slot takes (the equipment list is sorted by it); 0 is any.
	/// </summary>
	public int equipType;

	public EquipJoin equipJoin { get { return _equipJoin; } }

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

	public void SetEquipInfo(EquipJoin ej)
	{
		_equipJoin = ej;
		Transform t = transform.Find("UI_parts_accessory");
		if (t != null)
		{
			UIEquipFrame frame = t.GetComponent<UIEquipFrame>() ?? t.gameObject.AddComponent<UIEquipFrame>();
			frame.equipJoin = ej;
		}
	}

	void OnEquipClick()
	{
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod))
		{
			buttonTarget.SendMessage(clickMethod, this);
		}
	}

	void OnEquipLongPress()
	{
		if (buttonTarget && !string.IsNullOrEmpty(longpressMethod))
		{
			buttonTarget.SendMessage(longpressMethod, this);
		}
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		AddEventTrigger(gameObject, this, "OnEquipClick", "onClick");
		AddEventTrigger(gameObject, this, "OnEquipLongPress", "onLongPress");
	}
}
