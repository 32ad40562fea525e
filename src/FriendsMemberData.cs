using System;

/// <summary>
/// A member that may join a quest, and how the user knows them.
/// </summary>
[Serializable]
public class FriendsMemberData : ISetting
{
	public enum Type
	{
		COOPER = 0,
		FRIEND = 1,
		GUILD = 2,
	}

	public Type type;
}
