/*
 * Drives one row of the friend list: a release button asks for confirmation and then has the
 * scene's FriendList drop this row's friend, and the detail button opens that friend's leader unit
 * through FriendList.CreateDetail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フレンド一覧用リストアイテム
/// </summary>
public class FriendListItem : FriendItemBase {

    // リリースボタン
    GameObject btn_release;

    /// <summary>
    /// アイテム内のボタンの準備
    /// </summary>
    protected override void awakeControll()
    {
        base.awakeControll();

        // リリースボタン
        Transform trans = getWidgetContainerTransform<UIButton>("btn_release");
        // The release button is optional; a row without it gets no release handler.
        if (trans)
        {
            btn_release = trans.gameObject;
            AddEventTrigger(btn_release, this, "OnReleaseButton", EventTrigger.Type.onClick);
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
    /// リリースボタンが押されたら
    /// </summary>
    void OnReleaseButton()
    {
        // ダイアログ表示
        // メッセージ取得
        string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "FriendListItem.Release").Split(',');
        // ダイアログ
        var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
        //決定
            {DialogController.selector.Left , new DialogController.Customize()
                {text = message[2], action = ()=> {
                    // 旗のとる処理.
                    FriendList fl = GameObject.FindObjectOfType<FriendList> () as FriendList;
                    // Release goes through the FriendList found in the scene; nothing is sent when
                    // this row holds no friend data.
                    if ( _frienddata != null ) 	fl.ReleaseFriend( _frienddata );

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
		// The comma-split message gives the title and body in fields 0 and 1 and the confirm and
		// cancel labels in fields 2 and 3.
		DialogController.setActive(new string[]{message[0], message[1]},setting, DialogRequestManager.Request.RequestType.message);
    }

    // ディテールボタンが押されたら
    protected override void OnDetailButton()
    {
        FriendList fl = GameObject.FindObjectOfType<FriendList> () as FriendList;
        // Shows this friend's leader unit; CreateDetail hides the list while the detail is up.
        fl.CreateDetail( this._frienddata.inventoryLeader );
    }
}
