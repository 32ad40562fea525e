/*
 * Builds the request address for a server API by joining a root taken from the URL target with a
 * path built from the API name. The enum overload only forwards the member's name as text, so both
 * overloads give the same address for the same name.
 */
using System.Collections.Generic;

/// <summary>
/// The game server's API names, and the address each is posted to: the UrlTarget's ApiEndPoint
/// when one is set, else its Api, with index.php?api=NAME.
/// </summary>
public static class ApiTarget
{
	/// <summary>
	/// Each member reaches the server by its spelled name through ToString, so renaming a member
	/// changes which API is called.
	/// </summary>
	public enum Name
	{
		BuyShopItem,
		ChangeNickName,
		CombineEquipment,
		CombineInventory,
		ContinueQuest,
		CreateAccount,
		DebugChangeLastLoginBonusDate,
		DebugClearChallengeInfoData,
		DebugQuestAllClear,
		DebugRaidBossEscape,
		DebugUserDataMax,
		EvolveInventory,
		FriendRelease,
		GachaMain,
		GameSetting,
		GetAllUserDataList,
		GetBannerInfoData,
		GetCombineCampaign,
		GetDeckData,
		GetDeckDataAll,
		GetEquipLibrary,
		GetEventLoginBonus,
		GetFriendList,
		GetGachaList,
		GetGachaPrizeList,
		GetHelperList,
		GetInviteTopData,
		GetLibraryList,
		GetLoginBonus,
		GetMapList,
		GetMissionList,
		GetPartList,
		GetPresentList,
		GetQuestLastInfo,
		GetQuestList,
		GetRaidBattlePartUser,
		GetRaidBossList,
		GetRaidRankingList,
		GetRaidUserData,
		GetResourceDownloadSignedUrl,
		GetShopProductList,
		GetUserProfile,
		InitGame,
		InviteUser,
		Login,
		Payment,
		QuestEnd,
		QuestStart,
		ReceivePresent,
		RecoveryEnergy,
		RecoveryEnergyRaid,
		ReplyRequestFriend,
		RequestFriend,
		ResetDeckData,
		SearchUserFromUid,
		SellEquipment,
		SellInventory,
		SendRaidHelper,
		SetCooperation,
		SetDeckData,
		SetEquipmentUserData,
		SetEvoMaterialUserData,
		SetInventoryUserData,
		SetItemUserData,
		SetLockEquipment,
		SetLockInventory,
		SetMainDeck,
		SetPoint,
		SetUserAcieveState,
		SetUserLevel,
		SocialLinkage,
		TakeoverCheck,
		TakeoverEnd,
		TakeoverStart,
	}

	public static string getUrl(Name name)
	{
		return getUrl(name.ToString());
	}

	public static string getUrl(string name)
	{
		var target = LoaderSetting_Method.urltarget_instance;
		// An ApiEndPoint that is null or empty falls back to Api.
		string root = string.IsNullOrEmpty(target.ApiEndPoint) ? target.Api : target.ApiEndPoint;
		string path = LoaderSetting_Method.getApiPath(null, LoaderSetting.pathType.www, new Dictionary<string, object>(){ {"api", name} });
		// TrimEnd strips every trailing slash so exactly one slash joins root and path. For
		// example, a root of "srv//" gives "srv/" plus the path. A null root becomes empty, giving
		// "/" plus the path.
		return (root ?? string.Empty).TrimEnd('/') + "/" + path;
	}
}
