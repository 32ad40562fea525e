using System.Collections.Generic;

/// <summary>
/// The server's answer to GetFriendList: the friends of the asked status and how many there are.
/// </summary>
[System.Serializable]
public class GetFriendList : ISetting
{
	public int friendNum { get; set; }
	public List<FriendData> friendList { get; set; }

	public GetFriendList()
	{
		friendList = new List<FriendData>();
	}
}
