using System;

/// <summary>
/// The user found by a friend search by user id.
/// </summary>
[Serializable]
public class FindFriendData : ISetting
{
	public string gameuserId;
	public string nickname;
	public int level;
	public TrnMonster inventoryLeader;
	public MyDateTime lastLoginDate;
}
