/*
 * Drives the single and multi draw buttons on the gacha result screen for gachas paid in friend
 * points, stones or an item ticket. SetButton records the page data in the static LastData and
 * takes the ticket item id from the single-draw setting. It then has UpdateButton grey out each
 * button whose price exceeds the matching balance. Pressing a button rereads
 * GachaTopMenu.NowPageData and uses SendMessage to send gachaResult either an inventory-full
 * notice or the chosen setting.
 */
using System;
using UnityEngine;

/// <summary>
/// 結果画面用抽選ボタン
/// 型を選択
/// </summary>
public class GachaResultLotteryButtonEvent:GachaResultLotteryButton
{
    //最後に受け取ったガチャ情報
    public static GachaTopMenu.PageData LastData;

    //--イベント用------------------------
    string _event_ticket_name;
    /// <summary>
    /// Item id of the event ticket. SetButton overwrites it from the single-draw setting's itemId,
    /// and the ticket count and name lookups both key on it.
    /// </summary>
    [SerializeField]
    int event_tickeid;

    int event_ticketnum
    {
        get {
            // Zero when the user holds no entry for the ticket item, so any positive ticket price
            // then disables the button.
            return event_ticket == null ? 0 : event_ticket.num;
        }
    }

    string event_ticket_name
    {
        get {
            // The name is resolved from the item master on first read and is served from
            // _event_ticket_name after that.
            if (string.IsNullOrEmpty(_event_ticket_name))
            {
                MstItem itme = ILoadJsonUserDefault<MstItem>.GetInstance().Get(event_tickeid.ToString());
                if (itme==null)
                {
                    // A missing master entry falls back to a placeholder item, so a name is always
                    // returned.
                    itme = new MstItem();
                    itme.name = "チケット";
                }
                _event_ticket_name = itme.name;
            }
            return _event_ticket_name;
        }
    }

    GetItemUserData event_ticket
    {
        get {
            // Searches the shared item list each time it is read and returns null when the ticket
            // item is absent.
            return GachaTopItem.itemList.Find((GetItemUserData c) => { return c.item_id == event_tickeid; });
        }
    }
    //--イベント用------------------------


    protected override bool isEnough(Gachasetting setting)
    {
        // Price-only check: the inventory-capacity test is skipped, so a button's enablement
        // depends on the balance alone.
        return isEnough2(setting, false);
    }

    //是否充足
    protected bool isEnough2(Gachasetting setting,bool isMax)
    {
        UserProfile profile = ParameterUserProfile.OwnerProfile;

        if (profile != null && setting !=null)
        {
            //道具数を満たすか？
            if (isMax && (setting.dischargeNumber + profile.InventryNum > profile.maxInventry))
            {
                // With isMax, a draw whose dischargeNumber would push the inventory past
                // maxInventry counts as blocked. For example, 95 held with a maximum of 100 and 10
                // per draw gives 105 > 100, so this returns true.
                return true;
            }

            // A true result means the draw cannot be paid for, e.g. Price 300 against 250 stones
            // returns true. An unrecognised PriceType, or a null profile or setting, also falls
            // through to true.
            switch (setting.PriceType)
            {
                //友クレで支払う
                case "Point":
                    return setting.Price > profile.friendPoint; 
                //ストーンで支払う
                case "Stone":
                    return setting.Price > profile.totalPaidPoint;
                //チケットで支払う
                case "Ticket":                   
                    return setting.Price > event_ticketnum;
            }
        }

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
        // The base enable or disable is applied in both branches, after the sprites have been
        // swapped or restored.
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
            // Without an argument the page data last passed to SetButton is reused, so callers can
            // refresh the buttons after balances change.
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
            // isEnough returning true means the draw is unaffordable, so the flag is inverted and
            // only affordable buttons are enabled.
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

        if (data.onceGacha != null)
        {
            // Must be assigned before UpdateButton runs, because the ticket count used for Ticket
            // prices is looked up by this id.
            event_tickeid = data.onceGacha.itemId;
        }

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
                // Sent for any true result of isEnough2, whether it comes from the inventory limit
                // or from an insufficient balance.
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
            //セッティングの価格に応じて、
            //フレンドポイント以下か？　→ポップアップ通知
            //否なら、次のポップアップを送る
            if (isEnough2(data.moreGacha,true))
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
