using System.Collections.Generic;
using LitJson;

/// <summary>
/// The quest that the user played last.
/// </summary>
public class LoadJsons_QuestLastInfo : ILoadJsonUserNlib<JsonData_QuestLastInfo, QuestLastInfo>
{
	/// <summary>
	/// The last quest, or an empty one before the first load.
	/// </summary>
	public static QuestLastInfo GetInfo()
	{
		return (instance != null ? instance.Get("0") : null) ?? new QuestLastInfo();
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetQuestLastInfo.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		if (Get("0") != null && LocationEntityBase<OwnerProfileManager>.getInstance()) {
			OwnerProfileManager.PreloadAssets.startMapLoadCoroutine(GetInfo());
		}
		base.OnLoad();
	}
}

public class JsonData_QuestLastInfo : JsonData { }
