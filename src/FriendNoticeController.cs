/*
 * On wake, finds the label under notice/Label; each time the object is enabled, shows the owner
 * profile's pending friend request count in it.
 */
using UnityEngine;

public class FriendNoticeController : SystemBase<FriendNoticeController>
{
	UILabel mNoticeNum = null;

	void Awake()
	{
		Transform notice = transform.Find("notice/Label");
		if(notice != null)                       
		{
			mNoticeNum = notice.GetComponent<UILabel>();
		}
	}

	void Start () {
	
	}
	
	void OnEnable()
	{
		if(mNoticeNum != null)
		{
			mNoticeNum.text = string.Format("{0}", ParameterUserProfile.OwnerProfile.requestFriendsNum);;
		}
	}
}
