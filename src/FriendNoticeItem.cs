/*
 * Drives one row of the friend-request list. Its accept and refuse buttons each open a two-button
 * confirmation, and confirming calls RecognizeFriend or RefuseFriend on the FriendNotice found in
 * the scene with this row's friend data. The detail button opens that friend's leader unit through
 * FriendNotice.CreateDetail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンド承認依頼用リストアイテム
/// </summary>
public class FriendNoticeItem : FriendItemBase {

    // 承認ボタン
    GameObject btn_recognize;
    // 拒否ボタン
    GameObject btn_refuse;

    /// <summary>
    /// アイテム内のボタンの準備
    /// </summary>
    protected override void awakeControll()
    {
        // Base set-up runs before either button is looked up.
        base.awakeControll();

        // 承認ボタン
        Transform trans = getWidgetContainerTransform<UIButton>("btn_recognize");
        // Each button is optional; a row without one gets no handler for it.
        if (trans)
        {
            btn_recognize = trans.gameObject;
            AddEventTrigger(btn_recognize, this, "OnRecognizeButton", EventTrigger.Type.onClick);
        }

        // 拒否ボタン
        trans = getWidgetContainerTransform<UIButton>("btn_refuse");
        if (trans)
        {
            btn_refuse = trans.gameObject;
            AddEventTrigger(btn_refuse, this, "OnRefuseButton", EventTrigger.Type.onClick);
        }
    }

    protected override void startControll()
    {
        base.startControll();
    }

    protected override void updateControll()
    {
        base.updateControll();
    }

    protected override void destroyControll()
    {
        base.destroyControll();
    }

    /// <summary>
    /// 承認ボタンが押されたら
    /// </summary>
    void OnRecognizeButton()
    {
        // 確認ダイアログ表示
        // メッセージ取得
        string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "FriendNoticeItem.Recognize").Split(',');
        // Message fields 0 and 1 become the dialog text; field 2 labels confirm and field 3 labels
        // cancel.
        var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
        //決定
            {DialogController.selector.Left , new DialogController.Customize()
                {text = message[2], action = ()=> {
                    // 承認の旗のとる処理.
                        FriendNotice fl = GameObject.FindObjectOfType<FriendNotice> () as FriendNotice;
                        // FriendNotice ignores the call unless it is idle in ListView, so
                        // confirming while another reply is pending has no effect; a row without
                        // data sends nothing.
                        if ( _frienddata != null ) fl.RecognizeFriend( _frienddata );

                        DialogController.setActive(false);
                    }}
            },
        //キャンセル
            {DialogController.selector.Right , new DialogController.Customize()
                {text = message[3], action = ()=> {
                    DialogController.setActive(false);
                }}
            }

        };
		// Shown as a message-type dialog request, like the other confirmations in this list.
		DialogController.setActive(new string[]{message[0], message[1]},setting, DialogRequestManager.Request.RequestType.message);
    }

    /// <summary>
    /// 拒否ボタンが押されたら
    /// </summary>
    void OnRefuseButton()
    {
        // 確認ダイアログ表示
        // メッセージ取得
        string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "FriendNoticeItem.Refuse").Split(',');
        var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
        //決定
            {DialogController.selector.Left , new DialogController.Customize()
                {text = message[2], action = ()=> {
                    // 拒否の旗のとる処理.
                        FriendNotice fl = GameObject.FindObjectOfType<FriendNotice> () as FriendNotice;
                        // Refusal takes the same path, sending consent 0 from FriendNotice.
                        if ( _frienddata != null ) fl.RefuseFriend( _frienddata );

                        DialogController.setActive(false);
                    }}
            },
        //キャンセル
            {DialogController.selector.Right , new DialogController.Customize()
                {text = message[3], action = ()=> {
                    DialogController.setActive(false);
                }}
            }

        };
        // Uses the same field layout as the accept dialog, taken from the refusal message.
        DialogController.setActive(new string[] { message[0], message[1] }, setting, DialogRequestManager.Request.RequestType.message);
    }

    // ディテールボタンが押されたら
    protected override void OnDetailButton()
    {
        FriendNotice fl = GameObject.FindObjectOfType<FriendNotice> () as FriendNotice;
        // CreateDetail hides the notice list while the detail is shown.
        fl.CreateDetail( this._frienddata.inventoryLeader );
    }
}
