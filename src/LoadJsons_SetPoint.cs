using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: adds to the user's points; a 0 leaves that point as it is.
/// </summary>
public class LoadJsons_SetPoint : ILoadJsonUserNlib<JsonData_SetPoint, JsonData>
{
	public int set_paid;
	public int set_friend;
	public int set_rare;
	public int set_money;

	public override string getMyApiName()
	{
		return ApiTarget.Name.SetPoint.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>(){ {"set_paid", set_paid}, {"set_friend", set_friend}, {"set_rare", set_rare}, {"set_money", set_money} };
	}
}

public class JsonData_SetPoint : JsonData { }
