/*
 * Loads one deck, with deck_id sent as the only post parameter. setParamExtension turns the
 * comma-separated strDeckData into a fixed-size int array and keeps the record, which OnLoad then
 * passes to onFinish before base.OnLoad.
 */
using System;
using System.Collections.Generic;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_GetDeckData : ILoadJsonUserNlib<JsonData_GetDeckData, DeckDataOne> {
	public string deck_id;
	public Action<DeckDataOne> onFinish;
	private DeckDataOne deckDataOne;
	
	public override string getMyApiName()
	{
		return ApiTarget.Name.GetDeckData.ToString();
	}
	
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add( "deck_id", deck_id );
		return dic;
	}
	
	protected override void setParamExtension (ref ISetting val)
	{
		base.setParamExtension (ref val);
		
		DeckDataOne data = val as DeckDataOne;
		// The array always has Define._deck_unit_num slots: with three slots, "12,7" gives {12, 7,
		// 0}, and values past the last slot are dropped.
		data.deckDataList = new int[Define._deck_unit_num];
		string[] values = data.strDeckData.Split(',');
		for( int i=0; i<values.Length && i<data.deckDataList.Length; i++ )
		{
			// int.Parse throws on any piece that is not an integer.
			data.deckDataList[i] = int.Parse( values[i] );
		}
		
		// When several records arrive, OnLoad passes on the last one processed.
		deckDataOne = data;
	}
	
	public override void OnLoad()
	{
		if( onFinish != null ) onFinish( deckDataOne );
		
		base.OnLoad();
	}
}

public class JsonData_GetDeckData : JsonData {}

[Serializable]
public class DeckDataOne : ISetting
{
	public int deckId { get; set; }
	public string strDeckData { get; set; }
	
	public int[] deckDataList;
}
public class DeckInventoryDataOne
{
	public string inventoryId { get; set; }
}
public class DeckDataOneGetter : ISettingGetter<JsonData_GetDeckData, DeckDataOne>
{
}
