using System;

/// <summary>
/// One friend (or friend request) of the user, with the friend's leader monster.
/// </summary>
[Serializable]
public class FriendData : ISetting
{
	public enum FriendStatus
	{
		FRIEND = 1,
		REQUEST = 2,
		REQUESTED = 3,
	}

	public string gameuserId;
	public string nickname;
	public int level;
	public int flag;
	public TrnMonster inventoryLeader;
	public MyDateTime lastLoginDate;

	public string timeAgoString {
		get { return lastLoginDate == null ? string.Empty : FriendItemBase.GetTimeAgoString(lastLoginDate.elapsedTime); }
	}
}
