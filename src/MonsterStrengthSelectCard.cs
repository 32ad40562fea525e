/*
 * Numbered selection slot marker, set up like the sale marker: awakeControll caches the image and
 * num sprites, and SetValue sets num to the sprite UtilityGame returns for the given number
 * whenever num exists.
 */
using UnityEngine;


/*
 * @brief	強化選択カード
 */
public class MonsterStrengthSelectCard : SelectCardBase
{
    /** キャラクター画像 */
    private UISprite image;

    private UISprite num;

    public void SetValue(int no)
    {
        if (num != null)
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
