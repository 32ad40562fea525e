/*
 * Sends the DebugQuestAllClear request with no fields of its own; the answer is kept as a bare
 * JsonData.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Debug: marks every quest cleared.
/// </summary>
public class LoadJsons_DebugQuestAllClear : ILoadJsonUserNlib<JsonData_DebugQuestAllClear, JsonData>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.DebugQuestAllClear.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		// Empty: this request posts nothing itself.
		return new Dictionary<string, object>();
	}
}

public class JsonData_DebugQuestAllClear : JsonData { }
