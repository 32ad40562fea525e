/*
 * Loads all of the user's decks, with no parameters, into DeckData records. DeckDataGetter gathers
 * ids across them: its two methods walk every loaded deck and return the distinct ids from
 * deckData or equip_deck_data, in the order first seen. When nothing is loaded, both return an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using MyClassLibrary.EvGameData;
using UnityEngine;

public class LoadJsons_GetDeckDataAll : ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>
{
	public Action onFinish;

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetDeckDataAll.ToString();
	}
	
	protected override Dictionary<string, object> getNlibPostParameter()
	{
		return new Dictionary<string, object>();
	}
	
	protected override void setParamExtension (ref ISetting val)
	{
		base.setParamExtension (ref val);
	}
	
	public override void OnLoad ()
	{
		if( onFinish != null ) onFinish();
		
		base.OnLoad ();
	}
	
	/// <summary>
	/// Context-menu action that logs every loaded deck as a warning so the data can be inspected in
	/// the editor.
	/// </summary>
	[ContextMenu("GetAll")]
	void debugGetAll()
	{
		foreach( KeyValuePair<string, DeckData> pair in GetAll() ){
			Debug.LogWarning( "{0} - {1}", pair.Key, pair.Value );
		}
	}
}

public class JsonData_GetDeckDataAll : JsonData {}

[Serializable]
public class DeckData : ISetting
{
	public int deckId { get; set; }
	public string strDeckData { get; set; }
	public int[] deckData{ get; set; }
	public int[] equip_deck_data{ get; set; }
}
public class DeckInventoryData
{
	public string inventoryId { get; set; }
}
public class DeckDataGetter : ISettingGetter<JsonData_GetDeckDataAll, DeckData>
{
	public static List<int> GetAllDeckMenberIds()
	{
		List<int> list = new List<int>();

		Dictionary<string, DeckData> all = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();
		if( all != null )
		{
			foreach( KeyValuePair<string, DeckData> pair in all )
			{
				foreach( int id in pair.Value.deckData )
				{
					// The Contains check keeps each id once; decks {3,5} and {5,8} give {3,5,8}.
					if( !list.Contains(id) )list.Add(id);
				}
			}
		}
		return list;
	}

	/**************************************
	　デッキに装着されている装備のIDをすべて取得
	***************************************/
	public static List<int> GetAllDeckEquipIds()
	{
		List<int> list = new List<int>();
		
		Dictionary<string, DeckData> all = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();
		if( all != null )
		{
			foreach( KeyValuePair<string, DeckData> pair in all )
			{
				// Uses the same de-duplication as above, over the equipped ids.
				foreach( int id in pair.Value.equip_deck_data )
				{
					if( !list.Contains(id) )list.Add(id);
				}
			}
		}
		return list;
	}
}
