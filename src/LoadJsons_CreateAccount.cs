/*
 * Requests a new account with an app id, the client version and the platform. On success it copies
 * the returned id, password and token into Account.createTmp, which it creates when absent.
 */
using System.Collections.Generic;

/// <summary>
/// Makes a new account on the server for Account.createTmp, and fills it with the answer.
/// </summary>
public class LoadJsons_CreateAccount : ILoadJsonUserNlib<JsonData_CreateAccount, LoginCheckparams>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.CreateAccount.ToString();
	}

	protected override Dictionary<string, object> getAccountParameter()
	{
		// If createTmp is null, an empty LoginCheckparams is used, so the request still posts with
		// an empty app_id.
		var tmp = Account.createTmp ?? new LoginCheckparams();
		return new Dictionary<string, object>(){
			{"app_id", tmp.app_id ?? string.Empty},
			{"client_version", LoaderSetting.instance.CLIENT_VERSION},
			{"platform", LoaderSetting_Method.getKpiPlatform()},
		};
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		var made = Get("0");
		if (made != null && isSucceeded) {
			var tmp = Account.createTmp ?? new LoginCheckparams();
			tmp.gameuser_id = made.gameuser_id;
			// The app_id already held is kept when the answer carries none.
			tmp.app_id = string.IsNullOrEmpty(made.app_id) ? tmp.app_id : made.app_id;
			tmp.password = made.password;
			tmp.user_token = made.user_token;
			Account.createTmp = tmp;
		}
		base.OnLoad();
	}
}
public class JsonData_CreateAccount : LitJson.JsonData { }
