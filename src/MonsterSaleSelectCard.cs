/*
 * Numbered marker for one sale slot: awakeControll caches the image and num sprites, and SetValue
 * sets num to UtilityGame's sprite for the slot number, skipping when num is missing.
 */
using UnityEngine;


public class MonsterSaleSelectCard : SelectCardBase
{
    /** キャラクター画像 */
    private UISprite image;

	private UISprite num;

	public void SetValue(int no)
	{
		if(num != null)
		{
			num.spriteName = UtilityGame.GetSelectNumSpriteName(no);
		}
	}

    protected override void awakeControll()
    {
        image = this.getWidget<UISprite>("image");
		num = this.getWidget<UISprite>("num");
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
