using System;
using LitJson;

/// <summary>
/// The account as saved on the device, the session that the server gives at login, and the result
/// and data status of the last answer.
/// </summary>
[Serializable]
public class LoginCheckparams : ISetting
{
	public int result_code;
	public int data_status;
	public string gameuser_id;
	public string app_id;
	public string password;
	public string user_token;
	public string session_key;
	public string nickname;
	public bool tutorial;

	/// <summary>
	/// The head of a server answer: its codes and, for the login calls, the session fields.
	/// </summary>
	public static LoginCheckparams FromResponse(JsonData root)
	{
		var ret = new LoginCheckparams();
		ret.result_code = getInt(root, "result_code");
		ret.data_status = getInt(root, "data_status");
		ret.session_key = getString(root, "session_key");
		return ret;
	}
	static int getInt(JsonData j, string key)
	{
		if (!j.Keys.Contains(key)) return 0;
		int v;
		return int.TryParse(j[key].ToString(), out v) ? v : 0;
	}
	static string getString(JsonData j, string key)
	{
		return j.Keys.Contains(key) && j[key] != null ? j[key].ToString() : null;
	}

	public LoginCheckparams Clone()
	{
		return MemberwiseClone() as LoginCheckparams;
	}

	public override string ToString()
	{
		return string.Format("gameuser_id:{0}, app_id:{1}, session_key:{2}, tutorial:{3}, result_code:{4}, data_status:{5}", gameuser_id, app_id, session_key, tutorial, result_code, data_status);
	}
}

public class JsonData_LoginCheckparams : JsonData { }
