using System.Collections.Generic;
using LitJson;

/// <summary>
/// Gets today's event login bonus; the event login bonus screen gets no sheet when there is none today.
/// </summary>
public class LoadJsons_GetEventLoginBonus : ILoadJsonUserNlib<JsonData_GetEventLoginBonus, EventLoginBonusSheet>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetEventLoginBonus.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		if (LocationEntityBase<EventLoginBonus>.getInstance()) {
			LocationEntityBase<EventLoginBonus>.getInstance().SetSheet(isSucceeded ? Get("0") : null);
		}
		base.OnLoad();
	}

	public override void OnError(object message)
	{
		base.OnError(message);
		if (LocationEntityBase<EventLoginBonus>.getInstance()) {
			LocationEntityBase<EventLoginBonus>.getInstance().SetSheet(null);
		}
	}
}

public class JsonData_GetEventLoginBonus : JsonData { }
