/*
 * Defines the component base that data loader components derive from, plus small helper types. A
 * subclass implements Load by calling the protected Load<Tdata,TStrmAs>, which resets state and
 * stores the access as a closure so Reload can repeat it. The streaming side then reports back
 * through setParams, OnLoad, OnError, progress and the timing fields. isLoaded turns true on
 * either success or error, and ILoadStreamUserCollection polls it across several loader components
 * on one GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;


public class ILoadStreamInfo{
	public ILoadStreamUser From;
	public Type Dataformat;
	public NlibErrorInfo errorInfo;
}

[Serializable]
public class WwwPostParam{
	[SerializeField]
	public string Key;
	[SerializeField]
	public string Value;
}
public abstract class ILoadStreamUserCollection <T>
{
	public GameObject gameObject;
	public abstract Type[] List();


	public bool isFinished(){
		foreach (Type c in List ()) {
			// Each listed type must be a loader component on gameObject. A null gameObject counts
			// as finished.
			if(gameObject!=null&&!(gameObject.GetComponent(c) as ILoadStreamUser).isLoaded()){
				return false;
			};
		}
		return true;
	}
}

/// <summary>
/// Base loader component for parser classes
/// </summary>
public abstract partial class ILoadStreamUser : MonoBehaviour
{
	#region Loader
	public bool _isStarted;
	public bool _isLoaded;
	public float progress=0;
	public float starttime=0;
	public float loadtime=0;
	public float parsetime=0;
	public object error;
	public string path;
	public ABundleHundler assetbundle;
	public abstract LoaderSetting.pathType getStreamType();
	public abstract void Load();
	public List<LoadRecoverActions.ActionType> RecoverActions=new List<LoadRecoverActions.ActionType>();

	public LoginCheckparams response_container = new LoginCheckparams();
	[SerializeField] public List<WwwPostParam> wwwForm=new List<WwwPostParam>();

	public virtual bool isFastLoad(){
		return false;
	}
	public virtual void setParams<T>(T val) where T:class{
	}
	public void setStarted(){
		_isStarted = true;
	}
	public virtual void setLoaded(bool bl){
		_isLoaded=bl;
	}
	public bool isUnRecovering(){
		// Only a positive result code with a login or retry action counts as recoverable; every
		// other case returns true.
		if(response_container.result_code>0){
			if(RecoverActions.Contains(LoadRecoverActions.ActionType.toLogin)||
			   RecoverActions.Contains(LoadRecoverActions.ActionType.toRetry)){
				return false;
				
			}
		}
		return true;
	}
	public virtual Dictionary<string,object> getPostMessage(){
		return new Dictionary<string,object>(){{"dummy",0}};
	}
	public virtual void OnError (object message){
		Debug.LogWarning ("www.error : {0}",message);
		error = message;
	} 

	public virtual void OnLoad(){
		setLoaded (true);
	}

	public virtual void OnDataStatus(int status){

	}

	public virtual bool isLoadable(){
		return true;
	}

	protected virtual bool isLoadingDialogView(){
		return true;
	}

	public bool isStarted()
	{       
	    	return _isStarted;
	}       

	void resetLoad(){
		// Stopping coroutines ends any access still running on this component before a new one
		// starts.
		StopAllCoroutines ();
		_isLoaded=false;
		error=null;
		RecoverActions.Clear ();
	}
	public virtual bool isLoaded(){
		// An error also ends waiting, so callers check error to tell failure from success.
		return _isLoaded||error!=null;
	}
	protected void Load<Tdata,TStrmAs>(string path) where Tdata : class where TStrmAs : ILoadStreamingAssets, new()
	{
		resetLoad();

		// Kept so Reload can repeat the same request. Before any Load there is no closure for
		// Reload to invoke.
		accessCache=()=>{
			setLoadingDialog();
			startAccess<Tdata,TStrmAs>(path);
			Debug.Log("load  ...{0}, {1}\n {2}",typeof(Tdata),typeof(TStrmAs),path);
		};
		accessCache.Invoke ();

	}

	int AccessCacheUseCount=0;
	public bool isAccessCache{
		get{
			// Counts Reload calls only, not the first Load, so with a maximum of 3 this stays true
			// until the third Reload.
			return AccessCacheUseCount<LoaderSetting.ACCESS_CACHE_USE_MAX;
		}
	}
	Action accessCache;
	public void Reload(){
		AccessCacheUseCount+=1;
		resetLoad ();
		accessCache.Invoke ();

	}
	public virtual void setLoadingDialog(){
	}

	Action toDestroy;

	public virtual void OnDestroy()
	{
		if (toDestroy != null && LocationEntityBase<BackGroundFrame>.getInstance () && LocationEntityBase<BackGroundFrame>.getInstance ().gameObject && LoaderSetting.instance && LoaderSetting.instance.gameObject) {
			toDestroy();
		}
	}
	#endregion


	static void airCallback<Tdata,TStrmAs>() where Tdata : class where TStrmAs : ILoadStreamingAssets, new()
	{
		LoadBase.isLoading(false,typeof(Tdata));

	}
}

public abstract class ILoadJsonUser : ILoadStreamUser
{
}
