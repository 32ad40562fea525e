using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Loader of one game server API: posts the account and getNlibPostParameter to getMyApiName and
/// reads the answer's result_code, data_status and data rows into TItem.
/// </summary>
public abstract class ILoadJsonUserNlib<TJson, TItem> : ILoadJsonUser
	where TJson : JsonData, new()
	where TItem : class, new()
{
	protected static ILoadJsonUserNlib<TJson, TItem> instance;
	public static ILoadJsonUserNlib<TJson, TItem> GetInstance(){
		return instance;
	}

	protected Dictionary<string, TItem> data = new Dictionary<string, TItem>();
	public int data_count;

	public abstract string getMyApiName();
	protected abstract Dictionary<string, object> getNlibPostParameter();

	public virtual string getApiName(){
		return ApiTarget.getUrl(getMyApiName());
	}
	public override LoaderSetting.pathType getStreamType(){
		return LoaderSetting.pathType.www;
	}
	/// <summary>
	/// The session (or, for the login calls, the account) goes with every call.
	/// </summary>
	protected virtual Dictionary<string, object> getAccountParameter(){
		return new NlibAccountPostParameter().SessionParameter();
	}
	public override Dictionary<string, object> getPostMessage(){
		var post = getAccountParameter();
		var own = getNlibPostParameter();
		if (own != null) {
			foreach (var c in own) {
				post[c.Key] = c.Value;
			}
		}
		return post;
	}

	protected virtual void setParamExtensionParseBefore(ref JsonData val){
	}
	protected virtual void setParamExtension(ref ISetting val){
	}

	/// <summary>
	/// Reads the answer: an error code runs its recover action, a data status goes to OnDataStatus,
	/// and each parsable row of data (an empty object is none) is added under its index or its position.
	/// </summary>
	public override void setParams<Tresult>(Tresult val){
		JsonData root = val as JsonData;
		if (root != null && root.IsArray && root.Count > 0) {
			root = root[0];
		}
		if (root == null || !root.IsObject) {
			base.setParams<Tresult>(val);
			return;
		}
		response_container = LoginCheckparams.FromResponse(root);
		if (response_container.result_code != 0) {
			NlibErrorInfo err;
			if (!LoadJsonsNlib_ErrorCode.List.TryGetValue(response_container.result_code, out err)) {
				err = new NlibErrorInfo(){ code = "UNKNOWN", action = LoadRecoverActions.toError };
			}
			Debug.LogWarning("api error {0} : {1} {2}", getMyApiName(), response_container.result_code, err.code);
			var info = new ILoadStreamInfo(){ From = this, Dataformat = typeof(TJson), errorInfo = err };
			if (!err.skip && err.action != null) {
				err.action(info);
			}
			if (err.skip || err.action == LoadRecoverActions.noAction) {
				OnDataStatus(response_container.result_code);
			}
			base.setParams<Tresult>(val);
			return;
		}
		if (response_container.data_status != 0) {
			OnDataStatus(response_container.data_status);
		}
		if (!isLoaded()) {
			data.Clear();
		}
		JsonData rows = root.Keys.Contains("data") ? root["data"] : null;
		if (rows != null) {
			if (rows.IsArray) {
				for (int i = 0; i < rows.Count; i++) {
					addRow(rows[i]);
				}
			} else if (rows.IsObject && rows.Count > 0) {
				addRow(rows);
			}
		}
		data_count = data.Count;
		base.setParams<Tresult>(val);
	}

	void addRow(JsonData row){
		string key = data.Count.ToString();
		setParamExtensionParseBefore(ref row);
		TItem item;
		try {
			item = (typeof(JsonData).IsAssignableFrom(typeof(TItem))) ? JsonMapper.ToObject(row.ToJson()) as TItem : JsonMapper.ToObject<TItem>(row.ToJson());
		} catch (Exception e) {
			Debug.LogWarning("skip row of {0} : {1}", typeof(TItem), e.Message);
			return;
		}
		ISetting s = item as ISetting;
		if (s != null) {
			setParamExtension(ref s);
			item = s as TItem;
			key = string.IsNullOrEmpty(s.index) ? key : s.index;
			s.index = key;
		}
		Add(key, item);
	}

	public virtual void Add(string key, TItem val){
		data[key] = val;
	}
	public virtual TItem Get(string index){
		TItem ret;
		return data.TryGetValue(index, out ret) ? ret : null;
	}
	public virtual Tr Get<Tr>(string index) where Tr : class {
		return Get(index) as Tr;
	}
	/// <summary>
	/// The rows of the live loader, or an empty table when there is none.
	/// </summary>
	public static Dictionary<string, TItem> GetAll(){
		return instance != null ? instance.data : new Dictionary<string, TItem>();
	}
	public Dictionary<string, TItem> GetAll(bool flag = true){
		return data;
	}

	/// <summary>
	/// True when the call answered with no error code.
	/// </summary>
	public bool isSucceeded{
		get{ return error == null && response_container.result_code == 0; }
	}

	public override void OnError(object message){
		setLoaded(true);
		base.OnError(message);
	}

	protected virtual void Awake(){
		instance = this;
	}
	protected virtual void Start(){
		if (isLoadable()) {
			LoadStreamAccessManager.AddInstance(this);
		}
	}
	public override void Load(){
		setStarted();
		this.Load<JsonData, LoadJsonsNlib>(getApiName());
	}
	public override void OnDestroy(){
		if (instance == this) {
			instance = null;
		}
		base.OnDestroy();
	}
}
