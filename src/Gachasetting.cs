/*
 * Loads the gacha list from the GetGachaList API. The raw JSON is adjusted first, and then each
 * parsed row gets GachaId, URL, Price and PriceType derived from gachaId, webviewSpaceId, cost and
 * costType. onFinish runs before the base OnLoad.
 */
using System;




using System.Collections.Generic;

using LitJson;



public class LoadJsons_Gachasetting : ILoadJsonUserNlib<JsonData_Gachasetting, Gachasetting>

{



    public System.Action onFinish;



	public readonly string REMOVE_JSON_PARAMS=" gone ";



	public override string getMyApiName()

	{

		return ApiTarget.Name.GetGachaList.ToString();

	}



	protected override Dictionary<string, object> getNlibPostParameter()

	{

		return new Dictionary<string, object>();

	}

	protected override void setParamExtensionParseBefore(ref JsonData val)

	{

		JsonData v=val;

		// When itemId's text equals JSON_NULL_PARAM, it is replaced by 0 so the int itemId
		// property can still be filled.
		if(v["itemId"].ToString()==LoaderSetting_Method.JSON_NULL_PARAM){

			v["itemId"]=0;

		}

		//ガチャの中でサーバ側でとりあえず消せないデータが入っているため対策

		//ここでネガティブフィルタをかける。

		//現在はstartDateとendDateがサーバではstringになっているもののint型と判断されるため

		//ここで文字列で塗りつぶして ParseされてTryにgoneで引っかかり映らない様にする。

		v["startDate"]=REMOVE_JSON_PARAMS;

		v["endDate"]=REMOVE_JSON_PARAMS;

		val=v;

	}

	protected override void setParamExtension(ref ISetting val)

	{

		Gachasetting v=val as Gachasetting;

		// An existing GachaId is kept, and only a null one is filled from gachaId; for example, 12
		// becomes "12".
		v.GachaId=v.GachaId??v.gachaId.ToString();

		v.URL=v.webviewSpaceId.ToString();

		v.Price=v.cost;

		v.PriceType=parseCostType(v.costType);



		base.setParamExtension(ref val);



	}



	/// <summary>
	/// A costType of 1 maps to Stone and 0 to Point, and any other value, such as 2 or -1, maps to
	/// Ticket.
	/// </summary>
	private string parseCostType(int type)

	{

		switch(type)

		{

		case 1:

			return PriceType.Stone.ToString();

		case 0:

			return PriceType.Point.ToString();

		default:

			return PriceType.Ticket.ToString();

		}

	}



	public override void OnLoad()

	{

		// onFinish is not cleared after it runs, so it fires on every later load as well.
		if(onFinish!=null){

			onFinish();

		}



		base.OnLoad();

	}



	public enum PriceType{

		Stone,

		Point,

		Ticket

	}

}



public class JsonData_Gachasetting:JsonData

{



	public JsonData_Gachasetting()

	{

	}

}



[System.Serializable]

public class Gachasetting:ISetting

{

	public string GachaId{ get;set;}
	public string PriceType{ get;set;}
	public int Price{ get;set;}
	public string URL{get;set;}



	// サーバーから返ってきたデータ

	public int gachaId{ get;set;}

	public string name{ get;set;}

	public int groupId{ get;set;}

	public int type{ get;set;}

	public string layoutType{ get;set;}

	public int costType{ get;set;}

	public int cost{ get;set;}

	public int itemId{ get;set;}

	public int dischargeNumber{ get;set;}

	public int baseAssetId{ get;set;}

	public string webviewUrl{ get;set;}

	public string startDate{ get;set;}

	public string endDate{ get;set;}

	public object webviewSpaceId{ get;set;}

	public string description{ get;set;}

}



public class GachaSettingGetter:ISettingGetter<JsonData_Gachasetting,Gachasetting>

{

}
