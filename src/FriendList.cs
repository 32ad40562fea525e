/*
 * Shows the player's friend list through a step machine. It starts in ListView and waits for the
 * lobby friend-list state to raise requestList. It then adds a loader for FRIEND status with
 * update_flag 1; SetFriendList stores the result, and Init fills the rows once the list, dialog
 * and detail prefabs are ready. ReleaseFriend removes one friend on the server, and its finish
 * callback OnResetList queues the id and reloads the owner profile. ResettingList then drops
 * queued friends from the local list and fills the rows again. removeIdList collects every
 * released id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//フレンドリスト
public class FriendList : FriendListBase<FriendListItem>
{
	public enum FriendListStep
	{
		ReqGetFriendList 		= 0,
		WaitGetFriendList 		= 1,
		WaitGetFriendRelease	= 2,
		Init 					= 3,
		ListReset				= 4,
		ListView				= 5,
	}
	private FriendListStep friendListStep;

	private LoadJsons_GetFriendList ljGetFriendList = null;
	private GetFriendList getFriendList = null;

	private List<string> removeIdList = new List<string>();

	public void ReleaseFriend(FriendData friendData)
	{
		// Ignored outside ListView, so no second release can start while a release or a list load
		// is running.
		if (friendListStep != FriendListStep.ListView)
			return;

		LoadJsons_FriendRelease lj = this.gameObject.AddComponent<LoadJsons_FriendRelease>();
		lj.gameuser_id = friendData.gameuserId;
		lj.onFinish = OnResetList;
		// Stays in this step until OnResetList moves it to ListReset.
		friendListStep = FriendListStep.WaitGetFriendRelease;
	}
	
	private void SetFriendList(GetFriendList value)
	{
		getFriendList = value;
		friendListStep = FriendListStep.Init;
	}

	private void OnResetList(LoadJsons_FriendRelease ljFriendRelease)
	{
		removeIdList.Add(ljFriendRelease.gameuser_id);
		friendListStep = FriendListStep.ListReset;
		LoadStreamPolling.Create<LoadJsons_OwnerProfile>((object)ILoadJsonUserNlib<JsonData_OwnerProfile, UserProfile>.GetInstance() as LoadJsons_OwnerProfile);
	}

	protected override void awakeControll()
	{
		base.awakeControll();
		// Starting in ListView means nothing is fetched until requestList is raised.
		friendListStep = FriendListStep.ListView;
	}

	protected override void startControll()
	{
		base.startControll();
	}
	
	protected override void updateControll()
	{
		switch(friendListStep)
		{
		case FriendListStep.ReqGetFriendList:
			if (ljGetFriendList != null)
				Destroy(ljGetFriendList);

			ljGetFriendList = this.gameObject.AddComponent<LoadJsons_GetFriendList>();
			ljGetFriendList.onFinish = SetFriendList;
			ljGetFriendList.friend_status = (int)FriendData.FriendStatus.FRIEND;
			ljGetFriendList.update_flag = (int)1;
			friendListStep = FriendListStep.WaitGetFriendList;
			break;
		case FriendListStep.WaitGetFriendList:
			break;
		case FriendListStep.Init:
			// Polls every frame; the list data may arrive before the base-class prefabs are ready.
			if (IsReadyListPrefab && IsReadyDialogPrefab && IsReadyDetailPrefab)
			{
				SettingList();
				friendListStep = FriendListStep.ListView;
			}
			break;
		case FriendListStep.ListReset:
			ResettingList();
			friendListStep = FriendListStep.ListView;
			break;
		case FriendListStep.ListView:
			LLState_Lobby_FriendList additorInstance = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_FriendList>();
			if (additorInstance != null)
			{
				if (additorInstance.requestList)
				{
					friendListStep = FriendListStep.ReqGetFriendList;
					// Reset here so each raise leads to one fetch.
					additorInstance.requestList = false;
				}
			}
			break;
		default:
			break;
		}
	}

	protected override void SortList()
	{
		if(getFriendList != null)
		{
			// Login date, level, attack and HP sort highest first by comparing y with x. For
			// example, levels x=30 and y=25 give -5, so x comes first. Attribute sorts lowest
			// first. Any other sort type leaves the order unchanged.
			switch(nowSortType)
			{
			case FriendSortType.PlayTime:
				getFriendList.friendList.Sort( 
				    (FriendData x, FriendData y) => { return y.lastLoginDate.datetime.CompareTo(x.lastLoginDate.datetime); }
				);
				break;
			case FriendSortType.UnitLevel:
				getFriendList.friendList.Sort( 
				(FriendData x, FriendData y) => { return y.inventoryLeader.level - x.inventoryLeader.level; }
				);
				break;
			case FriendSortType.UnitAttribute:
				getFriendList.friendList.Sort( 
				(FriendData x, FriendData y) => { return x.inventoryLeader.mst.attribute - y.inventoryLeader.mst.attribute; }
				);
				break;
			case FriendSortType.UnitAttack:
				getFriendList.friendList.Sort( 
				(FriendData x, FriendData y) => { return y.inventoryLeader.calc_attack - x.inventoryLeader.calc_attack; }
				);
				break;
			case FriendSortType.UnitHP:
				getFriendList.friendList.Sort( 
				(FriendData x, FriendData y) => { return y.inventoryLeader.calc_hitPoint - x.inventoryLeader.calc_hitPoint; }
				);
				break;
			}
		}
	}

	protected override void SettingList()
	{
		if (getFriendList != null)
		{
			// Rows are created for friendNum, but only the first friendList.Count are shown and
			// filled. For example, with friendNum 5 and three entries, two rows are hidden.
			CreateListItem(getFriendList.friendNum);
			
			if (items != null)
			{
				int i = 0;
				foreach(FriendListItem fd in items)
				{
					if (i < getFriendList.friendList.Count)
					{
						NGUITools.SetActive(fd.gameObject, true);
						fd.SetFriendData(getFriendList.friendList[i], true);
					} else {
						NGUITools.SetActive(fd.gameObject, false);
					}
					i ++;
				}
				refreshUIPanel(getFriendList.friendNum);
			}
			
			UserProfile profile = ParameterUserProfile.OwnerProfile;
			// Shows the count against the profile's limit, for example "3/50".
			Label_num.text = string.Format("{0}/{1}",getFriendList.friendNum, profile.maxFriend);

			if (getFriendList.friendNum <= 0)
				// Noデータの案内
				StartCoroutine(OpenListEmptyWindow());
		} else {
			// 表示欄の修正
			UserProfile profile = ParameterUserProfile.OwnerProfile;
			Label_num.text = string.Format("0/{0}", profile.maxFriend);
		}
	}

	protected override void ResettingList()
	{
		if (0 < removeIdList.Count)
		{
			foreach(string id in removeIdList)
			{
				// Ids not found are skipped, including ones removed in an earlier reset. friendNum
				// is kept equal to the list's Count.
				FriendData removeData = getFriendList.friendList.Find(obj => obj.gameuserId == id);
				if (removeData != null)
				{
					getFriendList.friendList.Remove(removeData);
					getFriendList.friendNum = getFriendList.friendList.Count;
				}
			}

			SettingList();
		}
	}
	
	private IEnumerator OpenListEmptyWindow()
	{
		// Waits frame by frame so the notice opens only after the screen mask is hidden.
		while(ScreenMaskController.getInstance().gameObject.activeSelf)
		{
			yield return true;
		}
		
		string[] message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, 
		                                "FriendList.NoFriend").Split(',');
		Dictionary<DialogController.selector, DialogController.Customize> setting = new Dictionary<DialogController.selector, DialogController.Customize>() {
			{ DialogController.selector.OK, new DialogController.Customize(){
					text = message[2],
					action = ()=>{
						// OK removes the friend-list addition state, closes the dialog and
						// switches the lobby to the friend state.
						LocationEntityBase<BackGroundFrame>.RemoveLocation(LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_FriendList>());
						DialogController.setActive(false, null);
						APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_Friend));
					}
				}
			}
		};
		
		DialogController.setActive(message[0], message[1], setting);
		
		yield break;
	}
}
