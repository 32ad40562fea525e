/*
 * Provides static lookups over loaded setting tables. ISettingGetter<T> fetches the loader
 * instance for a row type and reads whole tables or single rows from it. The jsonTo helpers
 * reshape LitJson rows into dictionaries and object arrays keyed by column names. The value
 * converters of ILoadJsonsUserConverter come along through inheritance.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;




/// <summary>
/// Base for rows stored by ILoadJsonUserDefault&lt;T&gt;, whose setParams keys each row by index
/// and fills an empty index with the row's position.
/// </summary>
[Serializable]
public abstract class ISetting {
	public string index;
	public bool dmy;
}
public class ISettingGetter<T> : ISettingGetter<JsonData,T>
	where T: class, new()
{

}

public class ISettingGetter<TloaderJson,T>:ILoadJsonsUserConverter
	where TloaderJson : JsonData,new()
	where T: class, new()
{

	public static Dictionary<string,T> GetAll(){
		// A non-empty table from the nlib loader wins. Otherwise the default loader's table is
		// returned, or an empty dictionary when neither loader is found.
		Dictionary<string,T> default_values = new Dictionary<string, T> ();
		ILoadJsonUserNlib<TloaderJson,T> nlib=MyRefretion.MethodInvoke < ILoadJsonUserNlib<TloaderJson,T> >("GetInstance",null as ILoadJsonUserNlib<TloaderJson,T> ,null);
		if(nlib != null){
			default_values = nlib.GetAll(true);
			if(default_values.Count > 0) return default_values;
		}
		ILoadJsonUserDefault<T> lJson=MyRefretion.MethodInvoke < ILoadJsonUserDefault<T> >("GetInstance",null as ILoadJsonUserDefault<T> ,null);
		if (lJson != null) {

			default_values = lJson.GetAll();
			if (default_values.Count > 0)
				return default_values;
		}

		return default_values;
	}

	public static T table(string index){
		// When the default loader exists but lacks the key, its Get returns null and so does this
		// method. The fresh new T is returned only when no loader is found.
		T sample=new T ();
		ILoadJsonUserDefault<T> lJson=MyRefretion.MethodInvoke < ILoadJsonUserDefault<T> >("GetInstance",null as  ILoadJsonUserDefault<T> ,null);
		if (lJson != null) {
			sample = lJson.Get (index);
			if (sample != null)
				return sample;
		}

		return sample;
	}
	public static Ttype table<Ttype>(string index)
		where Ttype:class
	{
		ILoadJsonUserDefault<Ttype> lJson=MyRefretion.MethodInvoke < ILoadJsonUserDefault<Ttype> >("GetInstance",null as  ILoadJsonUserDefault<Ttype> ,null);
		if (lJson != null)
			return lJson.Get<Ttype> (index);
		return null;
	}
	public static JsonData jsonMulti<Tn>(string index, string key)
		where Tn:JsonData
	{
		// Assumes an ILoadJsonUserDefault<Tn> instance exists and holds the row.
		JsonData table_line = ILoadJsonUserDefault<Tn>.GetInstance().Get<JsonData> (index);
		return table_line [key];
	}
	public static JsonData json(string index){
		return table<JsonData> (index);
	}
	public static Dictionary<object,object[]> jsonToMultiArray(JsonData val, string[] keys){
		Dictionary<object,object[]> ret = new Dictionary<object, object[]> ();
		if (val.Count > 0 && val.IsArray) {
			for(int i=0;i<val.Count;i++){
				// Keys are the running count, boxed as int, so a two-row array yields keys 0 and
				// 1.
				ret.Add(ret.Count(), jsonToArray(val[i],keys));
			}
		}
		return ret;
	}
	public static Dictionary<object,object> jsonToDictionary(JsonData val, string[] keys){
		if (val.Count > 0) {
			Dictionary<object,object> ret = new Dictionary<object, object> ();
			foreach(string c in keys){
				// Each named key is read as a string, and Dictionary.Add throws if keys repeats a
				// name.
				ret.Add(c,(string)val[c]);
			}
			return ret;
		}
		return null;
	}
	public static object[] jsonToArray(JsonData val, string[] keys){
		return jsonToDictionary(val,keys).Values.ToArray();
	}
	
}
