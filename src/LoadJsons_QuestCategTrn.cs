/*
 * Loads per-user quest map entries and merges them into the category master rows. Each loaded
 * entry takes its index from its mapId. On error, a single enabled map "1" entry is added. Every
 * load empties the shared cache. Once both loaders are loaded, mergeMaster marks the matching
 * master rows active, copies isEnabled, and caches the active rows and the rows with a nonzero
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Cross;
/// <summary>
/// クエストカテゴリ情報取得用
/// </summary>
public class LoadJsons_QuestCategTrn : ILoadJsonUserNlib<JsonData_QuestCategTrn, QuestCategTrn>
{
	public readonly string REMOVE_JSON_PARAMS = " gone ";

	public override string getMyApiName()
	{
		return ApiTarget.Name.GetMapList.ToString();
	}
	
	protected override void setParamExtension(ref ISetting val)
	{
		// Keys each loaded entry by its mapId before the base step runs.
		var inVal = val as QuestCategTrn;
		inVal.index = inVal.mapId;
		val = inVal;
		base.setParamExtension(ref val);
	}

	public override void OnError (object message)
	{
		Debug.LogWarning ("www.error : {0}", message);

		string key = "0";
		var action = new QuestCategTrn();
		action.index = "1";
		action.mapId = "1";
		action.isEnabled = true;
		Add (key, action);
	}


	protected override Dictionary<string, object> getNlibPostParameter()
	{
		var dict = new Dictionary<string, object>();
		return dict;
	}


	/// <summary>
	/// 最終処理、CACHEをクリアしてからデータを更新する
	/// </summary>
	public override void OnLoad()
	{
		// Clearing forces the next mergeMaster or getEventCategory call to rebuild from the new
		// data instead of returning the old merge.
		QuestCategTrn.cache.Clear();
		base.OnLoad();
	}
}

public class JsonData_QuestCategTrn : JsonData { }

[System.Serializable]
public class QuestCategTrn : QuestInfo
{
	/// <summary>
	/// Holds "cache" for active rows and "event" for rows with a nonzero type, and both are filled
	/// together.
	/// </summary>
	public static Dictionary<string, Dictionary<string, QuestCategList>> cache = new Dictionary<string, Dictionary<string, QuestCategList>>();
	static Dictionary<string, QuestCategList> default_result = new Dictionary<string, QuestCategList>();

	public bool isEnabled{ get ; set;}

	public string name { get; set; }			// 名前
	public string option { get; set; }			// オプション

	static string eventkey = "event";

	public static Dictionary<string, QuestCategList> mergeMaster()
	{
		// Returns the shared empty default without caching, so a later call made after loading can
		// still merge.
		if (!ILoadJsonUserDefault<QuestCategList>.GetInstance () ||
			!ILoadJsonUserDefault<QuestCategList>.GetInstance ().isLoaded () || 
			!ILoadJsonUserNlib<JsonData_QuestCategTrn, QuestCategTrn>.GetInstance () ||
			!ILoadJsonUserNlib<JsonData_QuestCategTrn, QuestCategTrn>.GetInstance ().isLoaded ())
		{
			return default_result;
		}

		string key = "cache";

		if( !cache.ContainsKey(key) )
		{
			var masterMap = ISettingGetter<JsonData, QuestCategList>.GetAll();
			var transMap = ISettingGetter<JsonData_QuestCategTrn, QuestCategTrn>.GetAll();
			if( masterMap != null && transMap != null)
			{
				foreach( var item in transMap )
				{
					// Only the first master row with the same mapId is updated, and other rows
					// that share it stay untouched.
					var datas = masterMap.Where( c => item.Value.mapId == c.Value.mapId );
					if( datas.Count() > 0 )
					{
						var data = masterMap.First( c => item.Value.mapId == c.Value.mapId );
						if( data.Value != null )
						{
							data.Value.active = true;
							data.Value.isEnabled = item.Value.isEnabled;
							// A matched map "1" is enabled whatever the loaded flag says.
							if( data.Value.mapId == "1")
							{
								data.Value.isEnabled = true;
							}
						}
					}
				}
			}
			cache.Add( key, masterMap.Where( c => c.Value.active == true ).ToDictionary(c => c.Key, c => c.Value));
			
			cache.Add( eventkey, masterMap.Where( c => c.Value.type != 0 ).ToDictionary(c => c.Key, c => c.Value));
		}

		return cache[key];
	}

	public static Dictionary<string, QuestCategList> getEventCategory()
	{
		// If the loaders aren't ready, the merge writes no cache, so null is returned.
		if( !cache.ContainsKey(eventkey) )
		{
			mergeMaster();
		}
		return cache.ContainsKey(eventkey) ? cache[eventkey] : null;
	}


	public static void LoadToQuestListMerge(GameObject hundle, System.Action callback)
	{
		// Loads the category master and the map entries through the shared utility.
		QuestDataUtility.LoadToMasterAndTransaction<LoadJsons_QuestCategList, LoadJsons_QuestCategTrn>( hundle, null, callback);
	}
}
