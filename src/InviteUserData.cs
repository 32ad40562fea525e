using System;

/// <summary>
/// The answer to entering an inviter's uid; the callers read nothing of it but its arrival.
/// </summary>
[Serializable]
public class InviteUserData : ISetting
{
}
