/*
 * Requests one gacha's prize list from the GetGachaPrizeList API, posting gacha_id, and turns the
 * raw response into a GetGachaPrizeList of rarity ratios and per-item ratios. The object is built
 * from the unparsed JSON in setParamExtensionParseBefore and then passed to onFinish in OnLoad.
 * onFinish therefore receives whatever list was last built, or null if none was built.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// ジェネレートするのでユーザーメソッドの実装はこのファイルに記載。
/// </summary>
public class LoadJsons_GetGachaPrizeList:ILoadJsonUserNlib<JsonData_GetGachaPrizeList ,JsonData_GetGachaPrizeList>
{
    public System.Action<GetGachaPrizeList> onFinish;

    public GetGachaPrizeList gachaPrizeList;

    /// <summary>
    /// This is the only post parameter; set it before loading, since it defaults to 1.
    /// </summary>
    public int gacha_id=1;

    public override string getMyApiName()
    {
        return ApiTarget.Name.GetGachaPrizeList.ToString();
    }

    protected override void setParamExtension(ref ISetting val)
    {
        base.setParamExtension (ref val);
    }

    protected override Dictionary<string, object> getNlibPostParameter ()
    {
        Dictionary<string, object> po =new Dictionary<string, object>();

        po.Add("gacha_id", gacha_id);

        return po;
    }

    protected override void setParamExtensionParseBefore(ref JsonData val)
    {
        JsonData v = val;

        // This step only reads the JSON to build gachaPrizeList and leaves val unchanged.
        gachaPrizeList = new GetGachaPrizeList(v);

        val = v;
    }

    public override void OnLoad()
    {
        if(onFinish!=null){

            onFinish(gachaPrizeList);

        }



        base.OnLoad();
    }
}


public class JsonData_GetGachaPrizeList:JsonData
{

	public JsonData_GetGachaPrizeList(){}
}

[System.Serializable]
public class GetGachaPrizeList
{
    public List<PrizeInfo> prizeInfo;
    public List<RarityInfo> rarityInfo;

    /// <summary>
    /// Clientオブジェクト
    /// </summary>

    public GetGachaPrizeList(JsonData v)
    {
        // Both prizeInfo and rarityInfo must be present as JSON arrays, and their items are copied
        // in order.
        JsonData _prizeInfo = v["prizeInfo"];
        prizeInfo = new List<PrizeInfo>();
        for (int Index = 0; Index < _prizeInfo.Count; Index++)
        {
            prizeInfo.Add(new PrizeInfo(_prizeInfo[Index]));
        }

        JsonData _rarityInfo = v["rarityInfo"];
        rarityInfo = new List<RarityInfo>();
        for (int Index = 0; Index < _rarityInfo.Count; Index++)
        {
            rarityInfo.Add(new RarityInfo(_rarityInfo[Index]));
        }
    }
    /// <summary>
    /// ガチャラリティー毎の割合
    /// </summary>
    [System.Serializable]
    public class RarityInfo 
    {        
        public int rarity { get; set; }
        public int ratio { get; set; }
        public RarityInfo(JsonData v)
        {
            // Each value uses LitJson's explicit int conversion, which needs an int-typed JSON
            // value.
            rarity = (int)v["rarity"];
            ratio = (int)v["ratio"];
        }
        
    }

    /// <summary>
    /// ガチャのラリティー毎の詳細情報
    /// </summary>
    [System.Serializable]
    public class PrizeInfo
    {
        public List<RatioInfo> ratioInfo;
        public PrizeInfo(JsonData v)
        {
            // For example, {"rarity":5,"ratioInfo":[{"inventoryId":10,"ratio":3}]} gives rarity 5
            // and one RatioInfo with inventoryId 10 and ratio 3.
            rarity = (int)v["rarity"];
            JsonData _ratioInfo = v["ratioInfo"];
            ratioInfo = new List<RatioInfo>();
            for (int Index = 0; Index < _ratioInfo.Count; Index++)
            {
                ratioInfo.Add(new RatioInfo(_ratioInfo[Index]));
            }
        }
        public int rarity { get; set; }
        public class RatioInfo
        {
            public RatioInfo(JsonData v)
            {
                inventoryId = (int)v["inventoryId"];
                ratio = (int)v["ratio"];
            }
            public int inventoryId { get; set; }
            public int ratio { get; set; }
        }


    }
}
