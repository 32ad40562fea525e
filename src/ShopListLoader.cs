/*
 * Defines prize records and the request loaders for raid and shop data. PrizeData turns a numeric
 * category plus itemId into a master-data record, a display string and a UI thumbnail component.
 * Each LoadJsons_ class names its endpoint in getMyApiName, builds its POST body in
 * getNlibPostParameter, and reacts to load and status callbacks from its generic base. The plain
 * ISetting classes are the record shapes those loaders are typed with.
 * LoadJsons_RaidBossList.getSortList re-keys the loaded bosses into a display order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A prize entry. The category value decides which master table itemId is looked up in and which
/// format string is used for the name.
/// </summary>
[System.Serializable]
public class PrizeData : ISetting
{
	public enum prize_type
	{
		CATEGORY_INVENTORY	= 0,			/// 所持ユニット
		CATEGORY_PAIDPOINT	= 1,			/// コインパックまで
		CATEGORY_FREEPOINT	= 2,			/// 無料コイン
		CATEGORY_MONEY		= 3,			/// ゲームのコイン
		CATEGORY_ITEM		= 4,			/// アイテム
		CATEGORY_FRIENDPOINT = 5,			/// フレンドポイント(絆ポイント)
		CATEGORY_EQUIPMENT	= 6,			/// 装備品
		CATEGORY_EVOLUTION_MATERIAL = 7,	/// 進化素材
		CATEGORY_SPIRIT		= 8				/// 精霊王ポイント
	}

	/// <summary>
	/// gettype casts this value without range checking, so a category outside 0–8 reaches the
	/// default branches below. For example, category 9 formats with fmt_point and resolves through
	/// pointItemId to "900".
	/// </summary>
	public int category;
	public int itemId;
	public int count;
	const string result_format_point = "[{0}] x{1}";
	const string result_format_item	 = "[{0}] x{1}";
    public const string challenge_format = "{0} x{1}";

	public string name { get { return getPrizeName(); } }
	public prize_type gettype { get { return (prize_type)category; } }

	/// <summary>
	/// Point-type categories ignore itemId and map to fixed master keys. For example,
	/// CATEGORY_MONEY resolves to "901". Any category not listed, including PAIDPOINT, resolves to
	/// "900".
	/// </summary>
	public string pointItemId
	{
		get {
			switch( gettype ){
				case prize_type.CATEGORY_FREEPOINT:	return "900";
				case prize_type.CATEGORY_MONEY:		return "901";
				case prize_type.CATEGORY_FRIENDPOINT:	return "902";
				case prize_type.CATEGORY_SPIRIT:		return "903";
			}
			return "900";
		}
	}

	public string getPrizeName(){
		return getPrizeNameFormat(result_format_point, result_format_item);
	}

	/// <summary>
	/// Chooses fmt_point for currency and point categories and fmt_item for units, items, equipment
	/// and materials. {0} is the master name (equip_name for equipment) and {1} is count. An ITEM
	/// whose master name is "Potion" with count 3 gives "[Potion] x3" with the default formats.
	/// </summary>
	public string getPrizeNameFormat(string fmt_point = result_format_point, string fmt_item = result_format_item)
	{
		switch(gettype){
		case prize_type.CATEGORY_INVENTORY:		return string.Format(fmt_item, getMstItem<MstMonster>().name, count);
	
		case prize_type.CATEGORY_PAIDPOINT:		return string.Format(fmt_point, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_FREEPOINT:		return string.Format(fmt_point, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_MONEY:			return string.Format(fmt_point, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_ITEM:			return string.Format(fmt_item, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_FRIENDPOINT: 	return string.Format(fmt_point, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_EQUIPMENT: 	return string.Format(fmt_item, getMstItem<MstEquip>().equip_name, count);
		
		case prize_type.CATEGORY_EVOLUTION_MATERIAL:	return string.Format(fmt_item, getMstItem<MstItem>().name, count);
		case prize_type.CATEGORY_SPIRIT:		return string.Format(fmt_point, getMstItem<MstItem>().name, count);
		}
		return string.Format(fmt_point, getMstItem<MstItem>().name, count);
	}

	/// <summary>
	/// Picks the master source by category. Units come from a MonsterManager search, ITEM,
	/// EQUIPMENT and EVOLUTION_MATERIAL use itemId as the key, and the point categories use
	/// pointItemId. Because the result goes through `as T`, asking for a T that does not match the
	/// record found yields null instead of throwing.
	/// </summary>
	public T getMstItem<T>() where T : class
	{
		switch(gettype){
		case prize_type.CATEGORY_INVENTORY:
			{
				// Matches the master whose index string equals itemId; itemId 1203 matches index
				// "1203". When nothing matches, a blank MstMonster is returned in place of null.
				var masters = MonsterManager.FindMaster( f => f.index == itemId.ToString(), null );
				return (masters != null && masters.Count() > 0 ? masters.First() : new MstMonster()) as T;
			}
	
		case prize_type.CATEGORY_PAIDPOINT:		return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
		case prize_type.CATEGORY_FREEPOINT:		return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
		case prize_type.CATEGORY_MONEY:			return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
		case prize_type.CATEGORY_ITEM:			return ILoadJsonUserDefault<MstItem>.GetInstance().Get (itemId.ToString()) as T;
		case prize_type.CATEGORY_FRIENDPOINT: 	return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
		case prize_type.CATEGORY_EQUIPMENT: 	return ILoadJsonUserDefault<MstEquip>.GetInstance().Get (itemId.ToString()) as T;
		
		case prize_type.CATEGORY_EVOLUTION_MATERIAL:	return ILoadJsonUserDefault<EvolutionMaterial>.GetInstance().Get (itemId.ToString()) as T;
		case prize_type.CATEGORY_SPIRIT:		return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
		}
		return ILoadJsonUserDefault<MstItem>.GetInstance().Get (pointItemId) as T;
	}

	/// <summary>
	/// Instantiates a UI prefab under target and attaches the controller that matches the category.
	/// EQUIPMENT gets the accessory part with UIEquipFrame, INVENTORY gets the card part with
	/// UICardControll, and every other category, including out-of-range ones, goes through
	/// SetItemControll. Each branch hands this prize to its controller through setPrize and returns
	/// that controller.
	/// </summary>
	public MonoBehaviour  FactoryThumbnailAndFrame(GameObject target)
	{
		// 通常のアイテム
		switch(gettype){
		case prize_type.CATEGORY_EQUIPMENT:	// なし
			{
				var controll = FactoryPrefab.Initialize(MonsterManager.getObject(MonsterManager.ui_parts.UI_parts_accessory), target).AddComponent<UIEquipFrame>();
				// The equipment master is wrapped in an EquipJoin and assigned to the frame before
				// setPrize is called on it.
				controll.equipJoin = new EquipJoin(){ mst = getMstItem<MstEquip>() };
				controll.setPrize( this );
				return controll;
			}

		case prize_type.CATEGORY_ITEM:	// なし
		default:
			{
				var	itemType = getMstItem<MstItem>().category;
				return SetItemControll(target);
			}

		case prize_type.CATEGORY_INVENTORY:
			{
				var controll = FactoryPrefab.Initialize(MonsterManager.getObject(MonsterManager.ui_parts.UI_parts_card), target).AddComponent<UICardControll>();
				// Mirrors the equipment branch: the unit master is wrapped in a MonsterJoin on the
				// card controller before setPrize.
				controll.monsterJoin = new MonsterJoin(){ mst = getMstItem<MstMonster>() };
				controll.setPrize( this );
				return controll;
			}
		}
	}

	/// <summary>
	/// Shared builder for item-style thumbnails. It creates the item part under target, registers
	/// the "item_base" widget name, then binds this prize.
	/// </summary>
	MonoBehaviour SetItemControll(GameObject target)
	{
		var controll = FactoryPrefab.Initialize(MonsterManager.getObject(MonsterManager.ui_parts.UI_parts_item), target).AddComponent<UIItemControll>();
		controll.setWidget(new string[1]{ "item_base" });
		controll.setPrize( this );
		return controll;
	}

	/// <summary>
	/// Reports whether a master lookup for this prize returns a record. Every non-unit category is
	/// checked through an MstItem lookup, the unit category through MstMonster, and a category
	/// outside the enum returns false.
	/// </summary>
	public bool isValid()
	{
		switch(gettype){
		case prize_type.CATEGORY_PAIDPOINT:		// なし
		case prize_type.CATEGORY_FREEPOINT:
		case prize_type.CATEGORY_MONEY:
		case prize_type.CATEGORY_ITEM:
		case prize_type.CATEGORY_FRIENDPOINT:
		case prize_type.CATEGORY_EQUIPMENT:
		case prize_type.CATEGORY_EVOLUTION_MATERIAL:
		case prize_type.CATEGORY_SPIRIT:
			return getMstItem<MstItem>() == null ? false : true;
		case prize_type.CATEGORY_INVENTORY:
			return getMstItem<MstMonster>() == null ? false : true; 
		}
		return false;
	}

	/// <summary>
	/// The name and the count go on separate lines for the banner, e.g. a category label of "進化素材"
	/// with count 5 becomes "進化素材\nx5".
	/// </summary>
	static readonly string login_bonus_format = "{0}\nx{1}";//ログインボーナスのバナーにつかうnameを用意
	/// <summary>
	/// Returns a fixed label per category rather than the master name, except for ordinary items.
	/// The default branch also covers PAIDPOINT, FREEPOINT and any out-of-range category.
	/// </summary>
	public string getLoginBonusPrizeName()
	{
		var case_name = string.Empty;
		switch(gettype){
		case prize_type.CATEGORY_PAIDPOINT:		// ストームコイン
		case prize_type.CATEGORY_FREEPOINT:
		default:
			case_name = "ストームコイン"; 
			break;
		case prize_type.CATEGORY_MONEY:			case_name = "トレーニングポイント";		break;	// トレーニングポイント
		case prize_type.CATEGORY_ITEM:
			var typeName = getMstItem<MstItem>().category;
			// The item master category is compared as a string, so only the text "10" selects the
			// ticket label; any other value falls back to the item's own name.
			if(typeName.Equals("10")){	// ガシャチケット
				case_name = "ガシャチケット";
			}else{
				case_name = getMstItem<MstItem>().name;
			}
			break;
		case prize_type.CATEGORY_FRIENDPOINT: 	case_name = "ノーマルコイン";		break;
		case prize_type.CATEGORY_SPIRIT:		case_name = "絆ポイント";		break;
		case prize_type.CATEGORY_EVOLUTION_MATERIAL:case_name = "進化素材";	break;	// 進化素材
		case prize_type.CATEGORY_INVENTORY:		// 	特訓クリスタル／ユニット
			var type = getMstItem<MstMonster>().type;
			// Monster type 1 selects the crystal label; every other type is shown as a unit.
			if (type.Equals(1)){
				case_name = "特訓クリスタル";
			}else{
				case_name = "ユニット";
			}
			break;	
		case prize_type.CATEGORY_EQUIPMENT: 	case_name = "装備品";		break;	// 装備品
		}
		return string.Format(login_bonus_format, case_name, count);
	}
}
/// <summary>
/// Empty JsonData subclasses like this one only serve as the first type argument of their loader.
/// </summary>
public class JsonData_GetRaidBattlePartUser : LitJson.JsonData
{}
/// <summary>
/// Requests one raid participant list. Set unique_id before the request, because it is the only
/// POST field sent.
/// </summary>
public class LoadJsons_GetRaidBattlePartUser : ILoadJsonUserNlib<JsonData_GetRaidBattlePartUser, GetRaidBattlePartUser>
{
	public string unique_id;
    public int data_status;
    public enum DataStatus
    {
        no_entry = 320011
    }
    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidBattlePartUser.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("unique_id", unique_id);
        return json;
    }

    /// <summary>
    /// The `as` cast replaces val, so a record that is not a GetRaidBattlePartUser reaches the base
    /// method as null.
    /// </summary>
    protected override void setParamExtension(ref ISetting val)
    {
        GetRaidBattlePartUser user = val as GetRaidBattlePartUser;
        val = user;
        base.setParamExtension(ref val);
    }

    public override void OnLoad()
    {
        base.OnLoad();
        Debug.Log("--------------------->> [ JsonData_GetRaidBattlePartUser _ OnLoad ] <<---------------------");
    }

    /// <summary>
    /// Returns every loaded record, keyed by string, as the base GetAll returns them.
    /// </summary>
    public static Dictionary<string, GetRaidBattlePartUser> getRaidBattlePartUser()
    {
        return GetAll();
    }

    /// <summary>
    /// The status is stored before the switch, so callers can read data_status for any code, not
    /// only the listed one. Only 320011 is additionally logged.
    /// </summary>
    public override void OnDataStatus(int status)
    {
        data_status = status;
        switch (status)
        {
            case ((int)DataStatus.no_entry):
                {
                    Debug.Log("-->[LoadJsons_GetRaidBattlePartUser::OnDataStatus] {0} : no_entry ", (int)DataStatus.no_entry);
                }
                break;
        }
    }
}

[Serializable]
public class GetRaidBattlePartUser : ISetting
{
    public string gameuserId;
    public int userUid;
    public string nickname;
    public int level;
    public int damage;
    public string userType;
    public int rank;
    public InventoryLeaderInfo inventoryLeader;
}
[Serializable]
public class InventoryLeaderInfo : ISetting
{
    public int inventoryId;
    public int level;
    public int exp;
    public int attack;
    public int hitPoint;
}
public class JsonData_RaidBossHistoryList : LitJson.JsonData
{}
/// <summary>
/// Shares the GetRaidBossList endpoint with LoadJsons_RaidBossList. This loader posts mode 2 by
/// default while that one posts mode 1.
/// </summary>
public class LoadJsons_RaidBossHistoryList : ILoadJsonUserNlib<JsonData_RaidBossHistoryList, RaidBossHistoryList>
{
    public int mode = 2;

    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidBossList.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("mode", mode);
        return json;
    }
    protected override void setParamExtension(ref ISetting val)
    {
        RaidBossHistoryList list = val as RaidBossHistoryList;
        val = list;
        base.setParamExtension(ref val);
    }

    public enum DataStatus
    {
		not_subdue_boss_list_not_found	= 320005,
        already_subdue_boss_list_not_found = 320006,
    }

    public static Dictionary<string, RaidBossHistoryList> getList()
    {
        return GetAll();
    }

    /// <summary>
    /// Known codes are only logged. Nothing is stored, so callers cannot read the status back from
    /// this loader.
    /// </summary>
    public override void OnDataStatus(int status)
    {
        switch (status)
        {
			case ((int)DataStatus.not_subdue_boss_list_not_found):
                {
                    Debug.Log("-->[LoadJsons_RaidBossHistoryList::OnDataStatus] {0} : not_subdue_boss_list_not_found ", (int)DataStatus.not_subdue_boss_list_not_found);
                }
                break;
            case ((int)DataStatus.already_subdue_boss_list_not_found):
                {
                    Debug.Log("-->[LoadJsons_RaidBossHistoryList::OnDataStatus] {0} : already_subdue_boss_list_not_found ", (int)DataStatus.already_subdue_boss_list_not_found);
                }
                break;
        }
    }
}

/// <summary>
/// Same fields as RaidBossList, minus the button-label properties.
/// </summary>
[Serializable]
public class RaidBossHistoryList : ISetting
{
    public string uniqueId;								// uniqueId
    public int bossId;									// bossId
    public string name;									// ボス名
    public string rarity;								// 星
    public int level;									// レベル
    public int maxHp;									// 最大HP
    public int nowHp;									// 現在HP
    public string questId;								// questId
    public MyDateTime limitdate;						// 制限時間
    public string discover;								// 発見者
    public int participant;								// 参加人数
    public MyDateTime date;								// 発見時刻
    public bool	first_attack;							// 初撃破(1が含まれていたらtrue)
}
public class JsonData_RaidBossList : LitJson.JsonData
{}
/// <summary>
/// Current raid boss list. It posts mode 1 to the same endpoint the history loader uses with mode
/// 2.
/// </summary>
public class LoadJsons_RaidBossList : ILoadJsonUserNlib<JsonData_RaidBossList, RaidBossList>
{
    public int mode = 1;

    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidBossList.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("mode", mode);
        return json;
    }
    protected override void setParamExtension(ref ISetting val)
    {
        RaidBossList list = val as RaidBossList;
        val = list;
        base.setParamExtension(ref val);
    }

    public enum DataStatus
    {
		not_subdue_boss_list_not_found = 320005,
        already_subdue_boss_list_not_found = 320006,
    }

    public static Dictionary<string, RaidBossList> getList()
    {
        return GetInstance().GetAll();
    }
	/// <summary>
	/// Builds a new dictionary in display order. First, all bosses are sorted by limitdate
	/// ascending, and those whose discover is "あなた" are taken out in that order. Next, the rest
	/// follow sorted by nowHp ascending. Keys are renumbered as four-digit strings starting at
	/// "0000". Example: A (limit 10:00, hp 500), B (limit 09:00, discover "あなた"), C (limit 11:00,
	/// hp 100) gives 0000=B, 0001=C, 0002=A.
	/// </summary>
	public static Dictionary<string, RaidBossList> getSortList()
	{
		var list = new Dictionary<string, RaidBossList>();
		int index = 0;
		var raidBossList = getList();
		// With zero or one boss there is nothing to sort. Both branches still build a copy, so the
		// Remove calls below never touch the loader's own dictionary.
		var raidBossListTemp = raidBossList.Count > 1 ? raidBossList.OrderBy(x => x.Value.limitdate.datetime).ToDictionary(c => c.Key , p => p.Value) : raidBossList.ToDictionary(c => c.Key , p => p.Value) ;
		var raidBossListKeys = raidBossListTemp.Keys.ToArray ();
		foreach (var key in raidBossListKeys) {
			if (raidBossListTemp.ContainsKey (key)) {
				var bossList = raidBossListTemp [key];
				if (bossList.discover == "あなた") {
					raidBossListTemp.Remove (key);
					// The index is shared with the second loop, so the numbering continues where
					// these entries stop. Index 12 becomes "0012".
					list.Add (string.Format ("{0:0000}", index++), bossList);
				}
			}
		}
		// Whatever was not discovered by "あなた" is appended after those entries, with the lowest
		// remaining HP first.
		if (raidBossListTemp.Count > 0) {
			var raidBossListTemp2 = raidBossListTemp.Count > 1 ? raidBossListTemp.OrderBy (x => x.Value.nowHp).ToDictionary (c => c.Key, p => p.Value) : raidBossListTemp;
			raidBossListKeys = raidBossListTemp2.Keys.ToArray ();
			foreach (var key in raidBossListKeys) {
				var bossList2 = raidBossListTemp2 [key];
				list.Add (string.Format ("{0:0000}", index++), bossList2);
			}
		}
		return list;
	}

    public override void OnDataStatus(int status)
    {
        switch (status)
        {
			case ((int)DataStatus.not_subdue_boss_list_not_found):
                {
                    Debug.Log("-->[JsonData_RaidBossList::OnDataStatus] {0} : not_subdue_boss_list_not_found ", (int)DataStatus.not_subdue_boss_list_not_found);
                }
                break;
            case ((int)DataStatus.already_subdue_boss_list_not_found):
                {
                    Debug.Log("-->[JsonData_RaidBossList::OnDataStatus] {0} : already_subdue_boss_list_not_found ", (int)DataStatus.already_subdue_boss_list_not_found);
                }
                break;
        }
    }
}

[Serializable]
public class RaidBossList : ISetting
{
    public string uniqueId;								// uniqueId
    public int bossId;									// bossId
    public string name;									// ボス名
    public string rarity;								// 星
    public int level;									// レベル
    public int maxHp;									// 最大HP
    public int nowHp;									// 現在HP
    public string questId;								// questId
    public MyDateTime limitdate;						// 制限時間
    public string discover;								// 発見者
    public int participant;								// 参加人数
    public MyDateTime date;								// 発見時刻
    public bool	first_attack;							// 初撃破(1が含まれていたらtrue)
	/// <summary>
	/// Label shown when the server sends no value for the first button, either null or the JSON
	/// null marker.
	/// </summary>
	private readonly string MISSING_RP1NAME = ("通常バトル!"); // nullだった時用
    private string _btnOneString { get; set; }
    public string btnOneString 
	{ 
		get{
			return _btnOneString != null && _btnOneString != LoaderSetting_Method.JSON_NULL_PARAM ? _btnOneString : MISSING_RP1NAME;
		}
		set{
			_btnOneString = value;
		}
	}
	/// <summary>
	/// Same fallback rule as the first button, applied to the third button's label.
	/// </summary>
	private readonly string MISSING_RP3NAME = ("ＡＴＫ４倍!!"); // nullだった時用
    private string _btnThreeString { get; set; }
    public string btnThreeString 
	{
		get{
			return _btnThreeString != null && _btnThreeString != LoaderSetting_Method.JSON_NULL_PARAM ? _btnThreeString : MISSING_RP3NAME;
		}
		set{
			_btnThreeString = value;
		}
	}
}
public class JsonData_RaidInfo : LitJson.JsonData
{}
/// <summary>
/// Loads the player's raid status. The request has an empty POST body.
/// </summary>
public class LoadJsons_RaidInfo : ILoadJsonUserNlib<JsonData_RaidInfo, RaidInfo>
{
    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidUserData.ToString();
    }

    protected override Dictionary<string , object> getNlibPostParameter()
    {
        Dictionary<string , object> json = new Dictionary<string, object>();
        return json;
    }
    protected override void setParamExtension(ref ISetting val)
    {
        RaidInfo info = val as RaidInfo;
        val = info;
        base.setParamExtension(ref val);
    }

    public override void OnLoad()
    {
        base.OnLoad();
        Debug.Log("--------------------->> [ JsonData_RaidInfo _ OnLoad ] <<---------------------");

        // Runs after base.OnLoad, so the lobby raid screen is refreshed only once the base load
        // handling has finished.
        APEvent_Lobby_DungeonRaidTop.GetInfoData();
    }

	public static Dictionary<string, RaidInfo> getInfo()
	{
		return GetAll();
	}
}

[Serializable]
public class RaidInfo : ISetting
{
    public int subdue;
    public int next;
	public LitJson.JsonData lastUpdateStaminaDate;
    public int maxStamina;
    public int stamina;
    public int recoverTime;
    public int recoverElapsedTime;
	public MyDateTime nowDataTime;			// 現在時間
    public PrizeData[] nextPrize;
    public RankInfo ranking;
	/// <summary>
	/// lastUpdateStaminaDate is kept as raw JsonData. When it is present, non-empty and not the
	/// JSON null marker, it is re-serialized and mapped onto MyDateTime. Otherwise nowDataTime is
	/// returned, so a missing date reads as the current server time.
	/// </summary>
	public MyDateTime getLastUpdateStaminaDate{
		get{
			var timestring = lastUpdateStaminaDate == null ? null : lastUpdateStaminaDate.ToString();
			Func < bool > isExist = () => { 
				return lastUpdateStaminaDate != null && 
					   !string.IsNullOrEmpty(timestring) && 
					    timestring != LoaderSetting_Method.JSON_NULL_PARAM; };

			return isExist() ? LitJson.JsonMapper.ToObject<MyDateTime>(lastUpdateStaminaDate.ToJson()) : nowDataTime;
		}
	}
}
[Serializable]
public class RankInfo : ISetting
{
    public int rank;
    public int point;
}
public class JsonData_RaidRankingCurrent : LitJson.JsonData
{}
public class LoadJsons_RaidRankingCurrent : ILoadJsonUserNlib<JsonData_RaidRankingCurrent, RaidRankingCurrent>
{
    /// <summary>
    /// Starts as a no-op and runs before base.OnLoad. The null check covers a caller that assigns
    /// null to it.
    /// </summary>
    public Action OnloadAction = () => { };
    /// <summary>
    /// The current ranking posts mode 1 by default. The top-ranking loader below uses the same
    /// endpoint with a mode that defaults to 0 unless set.
    /// </summary>
    public int mode = 1;

    public override void OnLoad()
    {
        if (null != OnloadAction)
        {
            OnloadAction();
        }
        base.OnLoad();
    }


    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidRankingList.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("mode", mode);
        return json;
    }

    public enum DataStatus
    {
		ranking_list_not_found = 320010,
    }

    public override void OnDataStatus(int status)
    {
        switch (status)
        {
			case ((int)DataStatus.ranking_list_not_found):
                {
                    Debug.Log("-->[JsonData_RaidRankingCurrent::OnDataStatus] {0} : ranking_list_not_found ", (int)DataStatus.ranking_list_not_found);
                }
                break;
        }
    }
}
[Serializable]
public class RaidRankingCurrent : ISetting
{
    public int rankingNum;
    public RankingList[] rankingList;
}
public class JsonData_RaidRankingTop : LitJson.JsonData
{}
public class LoadJsons_RaidRankingTop : ILoadJsonUserNlib<JsonData_RaidRankingTop, RaidRankingTop>
{
	/// <summary>
	/// No initializer, so mode is 0 unless the caller sets it before the request.
	/// </summary>
	public int mode;
    public Action OnloadAction = () => { };

    public override void OnLoad()
    {
        if (null != OnloadAction)
        {
            OnloadAction();
        }
        base.OnLoad();
    }


    public override string getMyApiName()
    {
        return ApiTarget.Name.GetRaidRankingList.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("mode", mode);
        return json;
    }

    public enum DataStatus
    {
		ranking_list_not_found = 320010,
    }

    public override void OnDataStatus(int status)
    {
        switch (status)
        {
			case ((int)DataStatus.ranking_list_not_found):
                {
                    Debug.Log("-->[JsonData_RaidRankingTop::OnDataStatus] {0} : ranking_list_not_found ", (int)DataStatus.ranking_list_not_found);
                }
                break;
        }
    }
}
[Serializable]
public class InventoryLeader
{
	public int inventoryId;
}
[Serializable]
public class RankingList
{
    public string gameuserId;
    public string nickname;
    public int level;
    public int rank;
    public int point;
    public InventoryLeader inventoryLeader;
}
[Serializable]
public class RaidRankingTop : ISetting
{
    public int rankingNum;
    public RankingList[] rankingList;
}
/// <summary>
/// A default loader with no endpoint or parameter overrides. getList reads all records through the
/// singleton instance.
/// </summary>
public class LoadJsons_RaidSlayerEquipList : ILoadJsonUserDefault<RaidSlayerEquipList>
{
	public LoadJsons_RaidSlayerEquipList () { }
	public static Dictionary<string, RaidSlayerEquipList> getList()
	{
		return GetInstance().GetAll();
	}
}

/// <summary>
/// Links a bossId to an equipId together with a rate_attack value.
/// </summary>
[Serializable]
public class RaidSlayerEquipList : ISetting
{
    public string bossId;
    public int equipId;
    public float rate_attack;
}
public class LoadJsons_RaidSlayerList : ILoadJsonUserDefault<RaidSlayerList>
{
	public LoadJsons_RaidSlayerList () { }
	public static Dictionary<string, RaidSlayerList> getList()
	{
		return GetInstance().GetAll();
	}
}

/// <summary>
/// Same shape as RaidSlayerEquipList, but keyed to an inventory unit id instead of an equipment id.
/// </summary>
[Serializable]
public class RaidSlayerList : ISetting
{
    public string bossId;
    public int Inventory_id;
    public float rate_attack;
}
public class JsonData_SendRaidHelper : LitJson.JsonData
{}
/// <summary>
/// Posts both send and unique_id. It overrides no load or status handling.
/// </summary>
public class LoadJsons_SendRaidHelper : ILoadJsonUserNlib<JsonData_SendRaidHelper, SendRaidHelper>
{
    public int send;
    public string unique_id;

    public override string getMyApiName()
    {
        return ApiTarget.Name.SendRaidHelper.ToString();
    }

    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json.Add("send", send);
        json.Add("unique_id", unique_id);
        return json;
    }
}
[Serializable]
public class SendRaidHelper : ISetting
{
    public int state;
}
public class JsonData_BuyShopItemResult : LitJson.JsonData{}

/// <summary>
/// Buys one shop product. Set shop_product_id first, then compare data_status with DataStatus after
/// the response arrives.
/// </summary>
public class LoadJsons_BuyShopItem : ILoadJsonUserNlib<JsonData_BuyShopItemResult, BuyShopItemResult>
{
	public int shop_product_id;
    public int data_status;
    public enum DataStatus
    {
        max_item = 271001,
        max_inventory = 271002,
        cost_shortage = 271011,
        limit_buy_item = 271012,
		unknown_error = 999999,
    }

	/// <summary>
	/// The purchase result is read from the record under key "0". Any exception from that read is
	/// logged and turned into null, so a null return means no result could be read.
	/// </summary>
	public BuyShopItemResult getResult ()
	{
		BuyShopItemResult result;
		try {
			result = Get <BuyShopItemResult>("0");
		}catch ( Exception e) {
			Debug.LogError (e.ToString());
			result = null;
		}
		return result; 
	}

	public override string getMyApiName()
	{
		return ApiTarget.Name.BuyShopItem.ToString();
	}
    public override void OnLoad()
    {
        // Owner profile and monster data are reloaded before base.OnLoad, because a purchase can
        // change both currency and inventory.
        OwnerProfileManager.Reload(false);
        MonsterManager.Reload(false);
        base.OnLoad();
    }
    public override void OnDataStatus(int status)
    {
        // Only stores the code; matching it against the DataStatus values is left to the caller.
        data_status = status;
    }
    protected override Dictionary<string, object> getNlibPostParameter()
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
		json.Add("shop_product_id",   shop_product_id);
        return json;
    }
}
