using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gets today's login bonus; the login bonus screen gets no sheet when there is none today.
/// </summary>
public class LoadJsons_GetLoginBonus : ILoadJsonUserNlib<JsonData_GetLoginBonus, LoginBonusSheet>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetLoginBonus.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		if (LocationEntityBase<LoginBonus>.getInstance()) {
			LocationEntityBase<LoginBonus>.getInstance().SetSheet(isSucceeded ? Get("0") : null);
		}
		base.OnLoad();
	}

	public override void OnError(object message)
	{
		base.OnError(message);
		if (LocationEntityBase<LoginBonus>.getInstance()) {
			LocationEntityBase<LoginBonus>.getInstance().SetSheet(null);
		}
	}
}

public class JsonData_GetLoginBonus : JsonData { }
