/*
 * Shows one found user (name, time since last login, level and leader card) and lets the player
 * send a friend request, close the panel, or open the leader's details. Button handlers only move
 * resultStep out of View, and updateControll acts on the new step in a later frame. Clicks made
 * while the step is not View are ignored. A request adds a LoadJsons_RequestFriend component and
 * waits until onFinish shows a confirmation and closes the panel, or onError returns to View.
 */
using UnityEngine;

public class FriendSearchResult : UIControllBase
{
	/// <summary>
	/// View accepts input, and Close hides the panel on every update while it is set. Request and
	/// Detail are handled once and then replaced. WaitRequest has no case in updateControll, so it
	/// holds until a request callback changes it.
	/// </summary>
	public enum SearchResultStep
	{
		View,
		Close,
		Request,
		WaitRequest,
		FinishRequest,
		Detail,
	}
	private SearchResultStep resultStep = SearchResultStep.View;

	private GameObject btn_yes = null;
	private GameObject btn_no = null;
	private GameObject btn_detail = null;
	private UILabel	Label_friendName = null;
	private UILabel Label_time = null;
	private UILabel Label_level = null;

	private UICardControll uiCardControll = null;
	private FindFriendData findFriendData = null;

	private void OnNoButton()
	{
		if(resultStep != SearchResultStep.View) return;
		resultStep = SearchResultStep.Close;
	}

	private void OnYesButton()
	{
		if(resultStep != SearchResultStep.View) return;
		resultStep = SearchResultStep.Request;
	}

	private void OnClose()
	{
		if(resultStep != SearchResultStep.View) return;
		resultStep = SearchResultStep.Close;
	}

	/// <summary>
	/// Uses the same message layout as FriendSearch: title and text in fields 0 and 1, button label
	/// in field 2.
	/// </summary>
	void OnFinishRequest()
	{
		var msgParam = Messages.get (transform, "FriendSearch.FriendRequestFinish").Split (',');
		var custom = new System.Collections.Generic.Dictionary<DialogController.selector, DialogController.Customize> (){
			{DialogController.selector.singleYesButton,new DialogController.Customize(){
					text=msgParam[2],
					action=()=>{DialogController.setActive(false);}
				}},
		};
		DialogController.setActive (
			new string[] { msgParam [0], msgParam [1] },
			custom
		);

		// The panel hides itself on the next update.
		resultStep = SearchResultStep.Close;
	}

	private void OnRequestError()
	{
		// Returning to View enables the buttons again so the player can retry.
		resultStep = SearchResultStep.View;
	}

	private void OnDetailButton()
	{
		if(resultStep != SearchResultStep.View) return;
		resultStep = SearchResultStep.Detail;
	}

	private void SetIcon(TrnMonster trnMonster){
		if (uiCardControll != null) {
			uiCardControll.LabelParam = UICardControll.LabelParamEnum.Level;
			MonsterJoin mj = new MonsterJoin();
			mj.trn = trnMonster;
			// The master record comes from a settings table keyed by the inventoryId as a string;
			// lib is an empty TrnMonsterLibrary.
			mj.mst = ISettingGetter<LitJson.JsonData, MstMonster>.table(mj.trn.inventoryId.ToString());
			mj.lib = new TrnMonsterLibrary();
			uiCardControll.monsterJoin = mj;
		}
	}

	/// <summary>
	/// Picks the largest non-zero unit. For example, 2 days 5 hours gives "2日前", 3 hours 40 minutes
	/// gives "3時間前", and 45 seconds gives "0分前".
	/// </summary>
	private string GetTimeAgoString(System.TimeSpan timespan){
		string ret;
		if(timespan.Days != 0){
			ret = string.Format("{0}日前",timespan.Days);
		}else if( timespan.Hours != 0){
			ret = string.Format("{0}時間前",timespan.Hours);
		}else{
			ret = string.Format("{0}分前",timespan.Minutes);
		}
		return ret;
	}
	public void SetFriendData(FindFriendData findData){
		findFriendData = findData;

		Label_friendName.text = findData.nickname;
		Label_time.text = GetTimeAgoString (findData.lastLoginDate.elapsedTime);
		Label_level.text = findData.level.ToString ();
		SetIcon (findData.inventoryLeader);

		// A reused panel left in Close would hide itself again on the next update, so the step is
		// reset here.
		resultStep = SearchResultStep.View;
	}

	protected override void awakeControll()
	{
		{
			Transform tranNo = getWidgetContainerTransform<UIButton> ("btn_no");
			if(tranNo){	btn_no = tranNo.gameObject; AddEventTrigger(btn_no, this, "OnNoButton", "onClick"); }
			Transform tranYes = getWidgetContainerTransform<UIButton> ("btn_yes");
			if(tranYes){	btn_yes = tranYes.gameObject; AddEventTrigger(btn_yes, this, "OnYesButton", "onClick"); }
			// The leader card container item_00 works as the detail button.
			Transform tranDetail = getWidgetContainerTransform<UIButton> ("item_00");
			if(tranDetail){	btn_detail = tranDetail.gameObject; AddEventTrigger(btn_detail, this, "OnDetailButton", "onClick"); }
		}

		Label_friendName = getWidget<UILabel>("friend_name");
		Label_time = getWidget<UILabel>("time");
		Label_level = getWidget<UILabel>("level_num");

		UIButton cardTemp = getWidgetContainer<UIButton> ("UI_parts_card");
		if (cardTemp) {
			uiCardControll = cardTemp.gameObject.AddComponent<UICardControll> ();
		}
	}

	protected override void startControll()
	{
	}

	protected override void updateControll()
	{
		switch (resultStep) {
		case SearchResultStep.View:	// 表示中
			break;
		case SearchResultStep.Close: // 閉じる
			NGUITools.SetActive (gameObject, false);
			break;
		case SearchResultStep.Request:	// 申請処理
			// The step moves to WaitRequest before the loader is added, so only one request
			// component is added per click.
			resultStep = SearchResultStep.WaitRequest;
			LoadJsons_RequestFriend load;
			load = gameObject.AddComponent<LoadJsons_RequestFriend>();
			load.gameuser_id = findFriendData.gameuserId;
			load.onFinish = OnFinishRequest;
			load.onError = OnRequestError;
			break;
		case SearchResultStep.Detail:	// 詳細
			// The step returns to View first; CreateDetail then hides the FriendSearch screen that
			// is found in the scene.
			resultStep = SearchResultStep.View;
			FriendSearch fsearch = FindObjectOfType<FriendSearch> ();
			fsearch.CreateDetail(uiCardControll.trnMonster);
			break;
		}
	}

	protected override void destroyControll()
	{
	}
}
