/*
 * Runs the incoming friend-request screen as a state machine advanced once per frame in
 * updateControll. A fetch starts when the lobby state sets requestList, and its reply moves to
 * Init, which waits for every prefab group before filling rows. Accepting or refusing a row sends
 * a reply request and parks the machine in WaitResponse. Unless a warning was raised, a result
 * dialog then appears; its close button queues the id, reloads the owner profile and moves to
 * ListReset, which drops the row locally without refetching. An empty list opens a dialog that
 * leaves for the friend lobby state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendNotice : FriendListBase<FriendNoticeItem> {
    /// <summary>
    /// A refresh runs ReqGetFriendList, WaitGetFriendList, Init and then ListView; WaitResponse and
    /// ListReset cover a reply to one request.
    /// </summary>
    public enum FriendListStep
    {
        ReqGetFriendList,
        WaitGetFriendList,
        Init,
        ListView,
        WaitResponse,
        ListReset,
    }

    FriendListStep friendListStep;
    LoadJsons_GetFriendList ljGetFriendList;
    GetFriendList getFriendList;

    /// <summary>
    /// Ids of players answered on this screen; ResettingList removes each from the fetched data.
    /// Entries are kept after use.
    /// </summary>
    List<string> removeIdList = new List<string>();

    /// <summary>
    /// フレンド承認
    /// </summary>
    public void RecognizeFriend(FriendData frienddata)
    {
        // Acts only when idle in ListView, so a press while a reply is pending does nothing.
        if (friendListStep != FriendListStep.ListView)
        {
            return;
        }

        // 承認処理
        var ljReplyRequestFriend = base.gameObject.AddComponent<LoadJsons_ReplyRequestFriend>();
        ljReplyRequestFriend.gameuser_id = frienddata.gameuserId;
        ljReplyRequestFriend.onRegistFailure = OnRegistFailure;
        ljReplyRequestFriend.onFinish = OnResetList;
        ljReplyRequestFriend.consent = 1;        // 承認なので１

        // Clears any earlier warning and records an acceptance, which OnResetList reads to pick
        // the result message.
        bWarningDialog = false;
        mIsConsent = true;                       // 承認した
        friendListStep = FriendListStep.WaitResponse;
    }

    /// <summary>
    /// フレンド拒否
    /// </summary>
    public void RefuseFriend(FriendData frienddata)
    {
        // Follows the same guard and steps as RecognizeFriend, with consent 0 and no failure
        // callback set, so bWarningDialog stays false.
        if (friendListStep != FriendListStep.ListView)
        {
            return;
        }

        // 拒否処理
        var ljReplyRequestFriend = base.gameObject.AddComponent<LoadJsons_ReplyRequestFriend>();
        ljReplyRequestFriend.gameuser_id = frienddata.gameuserId;
        ljReplyRequestFriend.onFinish = OnResetList;
        ljReplyRequestFriend.consent= 0;        // 拒否なので０

        bWarningDialog = false;
        mIsConsent = false;                     // 承認しなかった
        friendListStep = FriendListStep.WaitResponse;
    }

    /// <summary>
    /// Completion callback of the list fetch; rows are built in Init once the prefabs are ready.
    /// </summary>
    void SetNoticeList(GetFriendList value)
    {
        getFriendList = value;
        friendListStep = FriendListStep.Init;
    }

    /// <summary>
    /// 承認リクエスト失敗時の処理
    /// </summary>
    /// <param name="status"></param>
    void OnRegistFailure(int status)
    {
        string[] message = null;

        // ステータス確認
        switch ((LoadJsons_ReplyRequestFriend.DataStatus)status)
        {
            case LoadJsons_ReplyRequestFriend.DataStatus.max_value:
                // 承認しようとしたが既に登録数が上限である

                // 失敗メッセージの準備
                message = Messages.get(transform, "FriendNotice.MyFriendBoxFull").Split(',');
                
                bWarningDialog = true;
                break;

            case LoadJsons_ReplyRequestFriend.DataStatus.max_value_target:
                // 申請相手のフレンド数が上限である

                // 失敗メッセージの準備
                message = Messages.get(transform, "FriendNotice.OtherFriendBoxFull").Split(',');
                
                bWarningDialog = true;
                break;

            default:
                bWarningDialog = false;
                break;
        }

        if (bWarningDialog == true)
        {
            // 失敗メッセージの表示
            var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
            {
                //閉じる
                {DialogController.selector.Center , new DialogController.Customize()
                        {text = message[2], action = ()=> {
						    DialogController.setActive(false);
					    }}
                },
            };
            DialogController.setActive(new string[] { message[0], message[1] },setting, DialogRequestManager.Request.RequestType.message);
        }
    }

    /// <summary>
    /// リストをリセット
    /// </summary>
    void OnResetList( LoadJsons_ReplyRequestFriend ljReplyRequestFriend )
    {
        // After a warning, only returns to ListView and leaves the list as it was.
        if (bWarningDialog)
        {
            // 起きた時にボタンの戻ってきていないので・・・。
            friendListStep = FriendListStep.ListView;
            return;
        }

        string[] message = null;

        // Otherwise shows the acceptance or refusal result; the list changes only when that dialog
        // is closed.
        if (mIsConsent)
        {
            message = Messages.get(transform, "FriendNotice.Consent").Split(',');
        }
        else
        {
            message = Messages.get(transform, "FriendNotice.Refuse").Split(',');
        }

        // 戻り終わったら（ボタンが戻ってくる処理をしているため）フレンドリストをサーバから取得
        var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
            //閉じる
            {DialogController.selector.Center , new DialogController.Customize()
                    {text = message[2], action = ()=> {
                        // Queues the answered id for removal in the next update's ListReset step
                        // and reloads the owner profile.
                        removeIdList.Add(ljReplyRequestFriend.gameuser_id);
                        friendListStep = FriendListStep.ListReset;
                        // ProfileからフレンドMax数を取得する
                        LoadStreamPolling.Create<LoadJsons_OwnerProfile>(ILoadJsonUserNlib<JsonData_OwnerProfile, UserProfile>.GetInstance() as LoadJsons_OwnerProfile);

					    DialogController.setActive(false);
				    }}
            },
        };
        DialogController.setActive(new string[] { message[0], message[1] }, setting, DialogRequestManager.Request.RequestType.message);
    }

    protected override void awakeControll()
    {
        base.awakeControll();
        // Starts idle; nothing is fetched until the lobby state sets requestList.
        friendListStep = FriendListStep.ListView;
    }

    protected override void startControll()
    {
        base.startControll();
    }

    protected override void updateControll()
    {
        switch (friendListStep)
        {
            case FriendListStep.ReqGetFriendList:
                // Destroys any earlier fetch component first, so only one is attached at a time.
                if (ljGetFriendList != null)
                {
                    // インスタンスが残っていたら削除
                    Destroy(ljGetFriendList);
                }
                ljGetFriendList = base.gameObject.AddComponent<LoadJsons_GetFriendList>();
                ljGetFriendList.onFinish = SetNoticeList;
                ljGetFriendList.friend_status = 3;
                ljGetFriendList.update_flag = 1;
                friendListStep = FriendListStep.WaitGetFriendList;
                break;

            // ここは何もしない
            case FriendListStep.WaitGetFriendList:
                break;

            // ここでリスト表示用オブジェクトの準備が完了するのを待つ
            case FriendListStep.Init:

                // UI系Prefabのロードが終わったか？
                if (IsReadyListPrefab && IsReadyDialogPrefab && IsReadyDetailPrefab)
                {
                    // Until the list, sort-dialog and detail prefabs are all attached, this step
                    // repeats every frame.
                    SettingList();
                    friendListStep = FriendListStep.ListView;
                }
                break;

            // ここでリストをリセット
            case FriendListStep.ListReset:
                // Applies queued removals to the data already held, without a new server call.
                ResettingList();
                friendListStep = FriendListStep.ListView;
                break;

            // ここで、リストを表示している状態
            case FriendListStep.ListView:

                // The requestList flag is cleared here, so one request leads to one fetch.
                LLState_Lobby_FriendNotice stateInstance = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_FriendNotice>();
                if (stateInstance != null && stateInstance.requestList == true)
                {
                    // フレンド再取得をリクエスト
                    friendListStep = FriendListStep.ReqGetFriendList;
                    stateInstance.requestList = false;
                }

                break;
        }

        // Runs every frame in any step; 12 friends with a limit of 50 shows 12/50.
        if (Label_num != null && ParameterUserProfile.OwnerProfile != null)
        {
            Label_num.text = string.Format("{0}/{1}", ParameterUserProfile.OwnerProfile.friendsNum, ParameterUserProfile.OwnerProfile.maxFriend);
        }
    }

    /// <summary>
    /// Sorts the fetched list in place. Date, level, attack and HP compare y against x, so higher
    /// values come first; for levels 30 and 45, the pair (30, 45) returns 15 and puts 45 ahead.
    /// Attribute uses x minus y, so lower values come first. Does nothing before the first fetch.
    /// </summary>
    protected override void SortList()
    {
        // リストのソートとチェックを行っている
        if (getFriendList != null)
        {
            switch (nowSortType)
            {
                case FriendSortType.PlayTime:
                    getFriendList.friendList.Sort((x, y) =>
                    {
                        return y.lastLoginDate.datetime.CompareTo(x.lastLoginDate.datetime);
                    }
                                );
                    break;

                case FriendSortType.UnitLevel:
                    getFriendList.friendList.Sort((x, y) =>
                    {
                        return y.inventoryLeader.level - x.inventoryLeader.level;
                    }
                                );
                    break;

                case FriendSortType.UnitAttribute:
                    getFriendList.friendList.Sort((x, y) =>
                    {
                        return x.inventoryLeader.mst.attribute - y.inventoryLeader.mst.attribute;
                    }
                                );
                    break;

                case FriendSortType.UnitAttack:
                    getFriendList.friendList.Sort((x, y) =>
                    {
                        return y.inventoryLeader.calc_attack - x.inventoryLeader.calc_attack;
                    }
                                );
                    break;

                case FriendSortType.UnitHP:
                    getFriendList.friendList.Sort((x, y) =>
                    {
                        return y.inventoryLeader.calc_hitPoint - x.inventoryLeader.calc_hitPoint;
                    }
                                );
                    break;
            }
        }
    }
	
	/// <summary>
	/// Ensures at least friendNum rows exist, then fills rows in list order and hides the rest;
	/// with 6 rows and 4 requests, rows 0 to 3 are filled and 4 and 5 hidden.
	/// </summary>
	protected override void SettingList() 
	{
		if ( getFriendList != null ) {
			
			CreateListItem( getFriendList.friendNum );
            if ( items != null)
            {
                
                int i = 0;
                foreach ( var item in items ) {
                    if ( i < getFriendList.friendList.Count ) {
                        NGUITools.SetActive( item.gameObject, true );
                        item.SetFriendData( getFriendList.friendList[i], false );
                    } else {
                        NGUITools.SetActive( item.gameObject, false );
                    }
                    i++;
                }
                refreshUIPanel( getFriendList.friendNum );
            }

			// A count of zero or less also opens the empty-list notice.
			if ( getFriendList.friendNum <= 0 ) {
				StartCoroutine( OpenListEmptyWindow() );
			}
		}
	}

    /// <summary>
    /// For each queued id, removes the first matching entry and syncs friendNum to the list's
    /// count; ids not found are skipped. Rows are refilled only when an id is queued.
    /// </summary>
    protected override void ResettingList()
    {
        // 取り除くインスタンスがある場合
        if (0 < removeIdList.Count)
        {
            // それぞれのインスタンスを削除する
            foreach (string id in removeIdList)
            {
                var remove = getFriendList.friendList.Find((obj) =>
                {
                    return (obj.gameuserId == id);
                }
                );

                if (remove != null)
                {
                    getFriendList.friendList.Remove(remove);
                    getFriendList.friendNum = getFriendList.friendList.Count;
                }
            }


            SettingList();
        }
    }

	/// <summary>
	/// mIsConsent picks the result message; bWarningDialog marks a failure warning so OnResetList
	/// skips the result dialog.
	/// </summary>
	bool mIsConsent = false;
	bool bWarningDialog = false;
	
	IEnumerator OpenListEmptyWindow() {
		
		// Waits for the screen mask to close before showing the notice.
		while ( ScreenMaskController.getInstance().gameObject.activeSelf ) {
			yield return true;
		}
		
		string[] message = Messages.get(transform,"FriendNotice.NoFriend").Split(',');
		
		var setting = new Dictionary<DialogController.selector, DialogController.Customize>()
        {
            //閉じる
            {DialogController.selector.Center , new DialogController.Customize()
                    {text = message[2], action = ()=> {
						// ホームへ戻るステート
						LocationEntityBase<BackGroundFrame>.RemoveLocation( LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_FriendNotice>() );
						DialogController.setActive(false);
						// Closing the notice removes the friend notice state and switches the
						// lobby to the friend state.
						APEvent_Lobby_ChildBase.changeState( typeof( LLState_Lobby_Friend ) );
					}}
            },
        };
        DialogController.setActive( message[0], message[1], setting );
		yield break;
	}
}
