/*
 * Numbered marker shown on a card picked for sale. SetValue swaps the num sprite to the given pick
 * order once awakeControll has found it.
 */
using UnityEngine;

public class EquipSaleSelectCard : SelectEquipBase
{
	UISprite image = null;
	UISprite num = null;

	public void SetValue(int no)
	{
		if (num != null)
		{
			num.spriteName = UtilityGame.GetSelectNumSpriteName(no);
		}
	}

	protected override void awakeControll()
	{
		image = getWidget<UISprite>("image");	// 背景絵
		num = getWidget<UISprite>("num");		// 売却順序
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
