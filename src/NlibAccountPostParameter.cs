using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The account fields that go with the server calls: the whole account at login, the session
/// otherwise.
/// </summary>
public class NlibAccountPostParameter
{
	LoginCheckparams param = Account.Param;

	public Dictionary<string, object> LoginParameter()
	{
		return new Dictionary<string, object>(){
			{"gameuser_id", param.gameuser_id ?? string.Empty},
			{"app_id", param.app_id ?? string.Empty},
			{"password", param.password ?? string.Empty},
			{"user_token", param.user_token ?? string.Empty},
			{"backup_id", param.app_id ?? string.Empty},
			{"client_version", LoaderSetting.instance.CLIENT_VERSION},
			{"platform", LoaderSetting_Method.getKpiPlatform()},
		};
	}

	public Dictionary<string, object> SessionParameter()
	{
		return new Dictionary<string, object>(){
			{"gameuser_id", param.gameuser_id ?? string.Empty},
			{"session_key", param.session_key ?? string.Empty},
		};
	}

	/// <summary>
	/// The device facts that a login reports, one line each.
	/// </summary>
	public List<string> androidcheck()
	{
		return new List<string>(){
			"platform: " + LoaderSetting_Method.getKpiPlatform(),
			"bundle_version: " + LoaderSetting.instance.bundleVersion,
			"client_version: " + LoaderSetting.instance.CLIENT_VERSION,
		};
	}
}
