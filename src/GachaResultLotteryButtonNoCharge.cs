/*
 * Drives the single and multi draw buttons on the gacha result screen, comparing every price with
 * the friend-point balance. SetButton stores the page data in the static LastData, which every
 * instance of this class shares, and UpdateButton greys out the buttons the user cannot afford.
 * Button presses read GachaTopMenu.NowPageData and send gachaResult either an inventory-full
 * notice or the selected setting.
 */
using System;
using UnityEngine;

/// <summary>
/// 結果画面用抽選ボタン
/// 型を選択
/// </summary>
public class GachaResultLotteryButtonNoCharge : GachaResultLotteryButton
{
    //最後に受け取ったガチャ情報
    public static GachaTopMenu.PageData LastData;

    protected override bool isEnough(Gachasetting setting)
    {
        // Enablement ignores inventory space here; only the friend-point balance matters.
        return isEnough2(setting, false);
    }

    //是否充足
    protected bool isEnough2(Gachasetting setting, bool isMax)
    {
        UserProfile profile = ParameterUserProfile.OwnerProfile;

        if (profile != null && setting != null)
        {
            //道具数を満たすか？
            if (isMax && (setting.dischargeNumber + profile.InventryNum > profile.maxInventry))
            {
                // isMax adds the capacity test. With 98 held, a maximum of 100 and 5 per draw, 103
                // > 100 returns true.
                return true;
            }

            // Every setting is charged against friendPoint whatever its PriceType. Price 200
            // against 150 points returns true, meaning it cannot be paid.
            return setting.Price > profile.friendPoint;  
        }

        // A missing profile or setting counts as unaffordable, which disables the buttons.
        return true;
    }

    public void _SetButtonEnable(GameObject aObj, Boolean aFlag)
    {
        if (aObj == null)
        {
            return;
        }

        // Disabling swaps every sprite for the disabled one; enabling restores the sprites saved
        // when disabling.
        if (aFlag == false)
        {
            int lHashId = aObj.gameObject.GetHashCode();
            Debug.Log("this : {0} ===> [ >>>> _SetButtonEnable <<<< ] : {1} ", (this.gameObject.name.ToString() + this.gameObject.GetHashCode()), (aObj.name.ToString() + lHashId));

            foreach (var lButton in aObj.GetComponentsInChildren<UIButton>())
            {
                SaveSprites(lButton);
                lButton.hoverSprite = lButton.disabledSprite;
                lButton.pressedSprite = lButton.disabledSprite;
                lButton.normalSprite = lButton.disabledSprite;
            }
        }
        else
        {
            RestoreSprites(aObj);
        }
        this.SetButtonEnable(aObj, aFlag);
    }

    public void UpdateButton(GachaTopMenu.PageData data = null)
    {
        if (data == null)
        {
            if (LastData == null)
            {
                return;
            }
            // Falls back to the static LastData so the buttons can be refreshed without passing
            // page data.
            data = LastData;
        }

        //プロフィールがなかったら、終了
        UserProfile profile = ParameterUserProfile.OwnerProfile;
        if (profile == null)
        {
            return;
        }

        //無料ガチャデータ有り?
        if (data == null)
        {
            return;
        }

        //単発ボタン
        if (data.onceGacha != null && btn_once)
        {
            //セッティングの価格に応じて、
            //フレンドポイント以下が必要なら、ボタンを無効化
            //否なら、有効
            Boolean bEnable = !isEnough(data.onceGacha);
            _SetButtonEnable(btn_once, bEnable);
        }

        //複数回ボタン
        if (data.moreGacha != null && btn_more_times)
        {
            //セッティングの価格に応じて、
            //フレンドポイント以下が必要なら、ボタンを無効化
            //否なら、有効
            Boolean bEnable = !isEnough(data.moreGacha);
            _SetButtonEnable(btn_more_times, bEnable);           
        }
    }

    protected override void SetButton(GachaTopMenu.PageData data)
    {
        LastData = data;       

        UpdateButton(data);
    }

    //単発回ボタン
    protected override void OnButtonOnce()
    {
        //現在のガチャデータ
        GachaTopMenu.PageData data = GachaTopMenu.NowPageData;
        if (data != null && data.onceGacha != null)
        {
            //セッティングの価格に応じて、
            //フレンドポイント以下か？　→ポップアップ通知
            //否なら、次のポップアップを送る
            if (isEnough2(data.onceGacha, true))
            {
                // Reached for either a full inventory or too few friend points, since both make
                // isEnough2 return true.
                gachaResult.SendMessage("Event_NotEnough_Inventry");
            }
            else
            {
                gachaResult.SendMessage("Event_Select_Lottery", data.onceGacha);
            }
        }
    }
    //複数回ボタン
    protected override void OnButtonMoreTimes()
    {
        //現在のガチャデータ
        GachaTopMenu.PageData data = GachaTopMenu.NowPageData;
        if (data != null && data.moreGacha != null)
        {
            UserProfile profile = ParameterUserProfile.OwnerProfile;
            // Unlike the single draw, this only tests whether the inventory is already at or above
            // its limit, with no price or discharge count. For example, 100 of 100 blocks and 99
            // of 100 proceeds. A null profile skips the test and goes straight to selection.
            if (profile != null && profile.InventryNum >= profile.maxInventry)
            {
                gachaResult.SendMessage("Event_NotEnough_Inventry");
            }
            else
            {
              gachaResult.SendMessage("Event_Select_Lottery", data.moreGacha);
            }
        }
    }
}
