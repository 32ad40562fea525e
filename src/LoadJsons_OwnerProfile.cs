using System.Collections.Generic;
using LitJson;

/// <summary>
/// The user's own profile; once it has come, the leader monster's model is loaded.
/// </summary>
public class LoadJsons_OwnerProfile : ILoadJsonUserNlib<JsonData_OwnerProfile, UserProfile>
{
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetUserProfile.ToString();
	}

	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}

	public override void OnLoad()
	{
		var profile = Get("0");
		if (profile != null && LocationEntityBase<OwnerProfileManager>.getInstance()) {
			OwnerProfileManager.PreloadAssets.startLeaderCharacterCoroutine(profile);
		}
		base.OnLoad();
	}
}

public class JsonData_OwnerProfile : JsonData { }
