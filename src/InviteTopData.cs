using System;

/// <summary>
/// The invite screen's data: the user's uid and how many users they invited.
/// </summary>
[Serializable]
public class InviteTopData : ISetting
{
	public long userUid;
	public int numInvite;
}
