using UnityEngine;

/// <summary>
/// Left and right page buttons of the gacha top (and the swipes over its pages); each turns the
/// gacha top menu one page.
/// </summary>
public class GachaTopSide : UIControllBase
{
	private GachaTopMenu gachaTopMenu;

	public void SetGachaTopMenu(GachaTopMenu menu)
	{
		gachaTopMenu = menu;
		if (menu != null) {
			foreach (var swipe in menu.GetComponentsInChildren<GachaSwipe>(true)) {
				swipe.mSide = this;
			}
		}
	}

	public void OnButtonLeft()
	{
		if (gachaTopMenu != null) gachaTopMenu.SendMessage("OnLeftPage");
	}

	public void OnButtonRight()
	{
		if (gachaTopMenu != null) gachaTopMenu.SendMessage("OnRightPage");
	}

	protected override void awakeControll()
	{
		var left = getWidgetContainer<UIButton>("btn_left");
		if (left != null) AddEventTrigger(left.gameObject, this, "OnButtonLeft");
		var right = getWidgetContainer<UIButton>("btn_right");
		if (right != null) AddEventTrigger(right.gameObject, this, "OnButtonRight");
	}

	protected override void startControll() { }
	protected override void updateControll() { }
	protected override void destroyControll() { }
}
