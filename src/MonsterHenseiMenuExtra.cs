/*
 * Passes taps on an extra team-page button to the team screen: awake hooks click and long-press to
 * two handlers, and each sends the method name set by SetButtonMethod to its target, with this
 * button as the argument.
 */
using UnityEngine;

/// <summary>
/// An extra button of a team page; a tap is passed to the team screen with this button.
/// </summary>
public class MonsterHenseiMenuExtra : UIControllBase
{
	protected MonsterHenseiMenu henseiMenu;
	GameObject buttonTarget;
	string clickMethod;
	string longpressMethod;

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

	void OnExtraClick()
	{
		// A tap is dropped if it comes before SetButtonMethod, or if the name is empty or the
		// target destroyed.
		if (buttonTarget && !string.IsNullOrEmpty(clickMethod)) {
			buttonTarget.SendMessage(clickMethod, this);
		}
	}

	void OnExtraLongPress()
	{
		if (buttonTarget && !string.IsNullOrEmpty(longpressMethod)) {
			buttonTarget.SendMessage(longpressMethod, this);
		}
	}

	protected override void awakeControll()
	{
		AddEventTrigger(gameObject, this, "OnExtraClick", "onClick");
		AddEventTrigger(gameObject, this, "OnExtraLongPress", "onLongPress");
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
