/*
 * Numbered selection marker. SetValue sets the num sprite for the given number, once awakeControll
 * has found the image and num widgets.
 */
using UnityEngine;

public class EquipStrengthSelectCard : SelectEquipBase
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
		image = getWidget<UISprite>("image");
		num = getWidget<UISprite>("num");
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
