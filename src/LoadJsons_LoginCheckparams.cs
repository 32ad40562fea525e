using System.Collections.Generic;

/// <summary>
/// Logs the saved account in; the answer's session is taken into Account. Without an account there
/// is nothing to log in, and the call ends at once.
/// </summary>
public class LoadJsons_LoginCheckparams : ILoadJsonUserNlib<JsonData_LoginCheckparams, LoginCheckparams>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.Login.ToString();
	}

	protected override Dictionary<string, object> getAccountParameter()
	{
		return new NlibAccountPostParameter().LoginParameter();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override bool isLoadable()
	{
		return Account.isAccount;
	}

	protected override void Start()
	{
		if (!isLoadable()) {
			setLoaded(true);
			return;
		}
		base.Start();
	}

	public override void OnLoad()
	{
		var to = Get("0");
		if (to != null && isSucceeded && !string.IsNullOrEmpty(to.session_key)) {
			Account.Activate(to);
		}
		base.OnLoad();
	}
}
