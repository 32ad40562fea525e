using System;

/// <summary>
/// The session of the running game: kept in memory only, and joined to the saved account.
/// </summary>
[Serializable]
public class LoginSessionParams
{
	public string session_key;
	public string nickname;
	public bool tutorial = true;

	public void Set(LoginCheckparams to)
	{
		session_key = to.session_key;
		nickname = to.nickname;
		tutorial = to.tutorial;
	}

	/// <summary>
	/// A copy of the saved account with this session's fields.
	/// </summary>
	public LoginCheckparams JoinLoginCheckParams(LoginCheckparams saved)
	{
		var ret = saved.Clone();
		ret.session_key = session_key;
		ret.nickname = nickname;
		ret.tutorial = tutorial;
		return ret;
	}
}
