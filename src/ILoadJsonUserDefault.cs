/*
 * Holds one table of rows of type T in a scene component, keyed by each row's index string. Awake
 * registers the component as the instance that GetInstance returns for this T. Start calls Load
 * when the table is empty and isLoadable allows it. Load requests a T[] from the path built by
 * getApiName through LoadJsons, and the parsed array arrives in setParams to fill the table.
 * AddJsonData replaces the table from JSON text instead.
 */
using UnityEngine;
using System;
using LitJson;

using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

public partial class ILoadJsonUserDefault<T> : ILoadStreamUser
	where T: class
{

	/// <summary>
	/// Static in a generic class, so each row type T has its own stream type.
	/// </summary>
	public static LoaderSetting.pathType mytype = LoaderSetting.pathType.Json;

	private static int instanceCount=0;
	protected static ILoadJsonUserDefault<T> instance;
	public static ILoadJsonUserDefault<T> GetInstance(){
		return instance;
	}
	public static void Reset(){
		instanceCount = 0;
		instance = null;
	}
	public override void OnDestroy(){
		instanceCount--;
		// instance is cleared only when the last registered component goes away.
		if(instanceCount<=0){
			instance=null;
		}
		base.OnDestroy();
	}


	protected Dictionary<string,T> data=new Dictionary<string,T>();

	public int data_count;
	public string text;
	public virtual string getMyApiName(){
		return typeof(T).ToString ();
	}
	public virtual string getApiName(){
		return LoaderSetting_Method.getApiPath(getMyApiName(),mytype);
	}
	public override void OnError(object message){
		setLoaded (true);
		base.OnError(message);
	}
	public override LoaderSetting.pathType getStreamType(){
		return mytype;
	}
	public virtual T Get(string index){
		if(!data.ContainsKey(index)){
			Debug.LogError("data is not containsKey! @ {0}, {1}", typeof(T),index);
			return default(T);
		}
		return data [index];
	}
	public virtual Dictionary<string,T> GetAll(){
		return data;
	}

	public virtual Tr Get<Tr>(string index)
		where Tr:class
	{
		if(data.ContainsKey(index)){
			return data [index] as Tr;
		}
		return null as Tr;
	}
	public virtual Dictionary<string,Tr> GetAll<Tr>()
		where Tr : class
	{
		return (from c in data select new KeyValuePair<string,Tr>(c.Key, c.Value as Tr)).ToDictionary(c=>c.Key,c=>c.Value);
	}

	public Dictionary<string, object> GetAll(bool flag){
		return null;
	}
	public virtual void Add<Ttarget>(string k, Ttarget v){
		Add (k,v as T);
	}
	protected virtual void setParamExtension(ref ISetting val){
	}
	public override void setParams<Tresult>(Tresult val){
		// A table already marked loaded is left unchanged.
		if (!isLoaded ()) {
			int count=0;
			foreach(T c in val as T[]){
				ISetting d=c as ISetting;
				setParamExtension(ref d);
				// Rows without an index get their position, so indices "", "a", "" become keys
				// "0", "a", "2". Every element must derive from ISetting.
				d.index =string.IsNullOrEmpty(d.index)?count.ToString():d.index;
				Add(d.index,d as T);
				count++;
			}
		}
		base.setParams<Tresult> (val);

	}
	void Awake(){
		instance=this;
		instanceCount++;
	}
	// Use this for initialization
	void Start () {
		if(data.Count==0&&isLoadable()){
			data.Clear();
			Load();
		}else{
			Debug.Log("use cache as '{0}'",typeof(T));
		}
	}

	public override void Load(){
		this.Load<T[],LoadJsons>(getApiName());
	}

	public void AddJsonData(JsonData json,string key){
		T[] ss=null;
		try{
			// Any failure, including a missing key, logs and returns with the table unchanged.
			ss=JsonMapper.ToObject<T[]>(json[key].ToJson());
		}catch(Exception){
			Debug.LogError ("AddJsonData no json key {0}",key);
			return;
		}
		Dictionary<string,T> tt=new Dictionary<string,T>();
		foreach(T c in ss){
			ISetting d=c as ISetting;
			// Duplicate indices keep the last row. Unlike setParams, an empty index is not filled
			// in here.
			tt[d.index]=c ;
		}
		AddData(tt);
	}
	public void AddJsonData(string json){

		T[] ss=null;
		try{
			ss=JsonMapper.ToObject<T[]>(json);
		}catch(Exception e){
			Debug.LogError ("AddJsonData exception {0}",e);
			return;
		}
		Dictionary<string,T> tt=new Dictionary<string,T>();
		foreach(T c in ss){
			ISetting d=c as ISetting;
			tt[d.index]=c ;
		}
		AddData(tt);
	}
	protected void AddData(Dictionary<string, T> d){
		// Clears the previous dictionary object itself, so a dictionary returned earlier by GetAll
		// is emptied too.
		data.Clear();
		data = d as Dictionary<string,T>;
	}

}
