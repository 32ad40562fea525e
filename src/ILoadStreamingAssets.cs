/*
 * Runs one loader request as a coroutine and feeds the result back to the ILoadStreamUser in
 * info.From. Get<T> either reads a text asset from an asset bundle, or connects through WWWFactory
 * and polls the response with a stall timeout. It then passes the text to the subclass's
 * ExecuteAction, which parses it as a ThreadAction job and calls back into setParams and OnLoad.
 * JSON text first goes through GetWWWText, and OnWWWTextReadyAction carries the parse step across
 * that wait, so getwww_threadresult must be set before GetWWWText runs. _finalize and _onerror
 * both invoke delegete_finish, clear the progress label and dispose the factory.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using System;
using ResponseDataType;

public abstract class ILoadStreamingAssets {

	public System.Action delegete_loading;
	public System.Action delegete_finish;
	public ILoadStreamInfo info;
	public WWWFactory wwwFactoryCache;
	public WWW wwwResult;

	/// <summary>
	/// Types listed here get no loading indicator from setDelegete.
	/// </summary>
	public static List<Type> HiddenLoadingList = new List<Type>();

	public static bool develop{
		get{
			return (LoaderSetting.instance.Debug_LoadStreaming);
		}
	}

	[SerializeField]
	string post;
	[SerializeField]
	string resp;

	private UILabel progress_view_object{
		get{ return BackGroundFrame.getInstance().progress_view_object; }
	}

	protected ILoadStreamingAssets(){
		// Empty starting delegates let Get invoke them without null checks and let setDelegete
		// append to them.
		delegete_loading = () => {};
		delegete_finish = () => {};
	}

	bool isHiddenLoading(object datatype){
		if(HiddenLoadingList.Contains(datatype as Type)){
			return true;
		}
		return false;
	}

	public virtual void setProgress(float v){
		// Shows a percentage, so 0.42 becomes 42 through the format string.
		if(progress_view_object != null)progress_view_object.text = string.Format(LoaderSetting.download_progress_format, (int)(v * 100));
	}

	public virtual void clearProgress(){
		if(progress_view_object != null)progress_view_object.text = null;
	}

	public virtual ILoadStreamingAssets setDelegete(object datatype){

		// Hidden types keep only the empty delegates, so LoadBase.isLoading is never called for
		// them.
		if(isHiddenLoading(datatype))return this;

		delegete_loading += () => {
			LoadBase.isLoading(true, datatype);
		};
		delegete_finish += () => {
			LoadBase.isLoading(false, datatype);
		};

		return this;
	}

	public virtual ILoadStreamingAssets setFromInfo(ILoadStreamInfo _info){
		info = _info;
		return this;
	}

	#region UTIL CATCHER
	protected Action OnWWWTextReadyAction;
	protected ThreadAction.ThreadResult getwww_threadresult;

	string mGUIMessage{
		get{
			// With no AssetBundleDLFromXML instance, reads give an empty string and writes are
			// dropped, so the += appends below do nothing.
			return AssetBundleDLFromXML.instance ? AssetBundleDLFromXML.instance.mGUIMessage : string.Empty;
		}
		set{
			if(AssetBundleDLFromXML.instance){
				AssetBundleDLFromXML.instance.mGUIMessage = value;
			}
		}
	}

	public System.Collections.IEnumerator Get<T>(WWWFactory wwwfactory) where T : class
	{
		Debug.Log ("IEnumerator Get start...{0}", typeof(T));
		wwwFactoryCache = wwwfactory;
		Func<bool> isAssetBundle = () => wwwfactory.streamtype == LoaderSetting.pathType.AssetBundleFromLocal || wwwfactory.streamtype == LoaderSetting.pathType.AssetBundleFromWWW;


		// Unloads the bundle and its loaded objects, but only for asset bundle streams that
		// actually got a bundle.
		Action<string> _onerror = (string message) => {
			info.From.OnError(message);
			delegete_finish();
			clearProgress();
			if(wwwResult != null && isAssetBundle() && wwwResult.assetBundle){
				Debug.LogWarning("OnError  Unload AssetBundle ...wwwResult.assetBundle : {0}", wwwResult.assetBundle);
				wwwResult.assetBundle.Unload(true);
			}
			wwwfactory.Dispose();
			wwwfactory = null;
		};
		
		Action<T> _callback = (response) => {
			info.From.setParams<T>(response);
			info.From.OnLoad();
		};
		Action<float> _progress = (p) =>{
			info.From.progress = p;
		};
		// Marks the requester loaded without an error and without calling setParams.
		Action _finalize = () => {
			info.From.setLoaded(true);
			delegete_finish();
			clearProgress();
			wwwfactory.Dispose();
			wwwfactory = null;
		};

		info.From.starttime = Time.realtimeSinceStartup;
		var starttime = Time.realtimeSinceStartup;

		var _callback_callback = (Action<T>)( (response) => {
			// Runs in ThreadAction's coroutine after the parse, so a throw in setParams or OnLoad
			// is reported here as the request's error rather than lost there.
			try {
				_callback(response);
			} catch (Exception e) {
				Debug.LogError("setParams error @ {0}\n{1}", wwwfactory.filename, e);
				_onerror(e.Message);
				return;
			}
			_finalize();
			info.From.parsetime = Time.realtimeSinceStartup - starttime;
		});

		// Bundled stream types read a text asset from a bundle instead of connecting, but only in
		// release bundle mode. Otherwise they fall through to the connect path.
		if(LoaderSetting.InAssetBundle.Contains(wwwfactory.streamtype))
		{//LocalStored

			Debug.Log("<color=#ffffff>Access InAssetBundle Containts... \nfilename: {0}, streamtype:{1}, \nassetbundlename:{2}</color>",  wwwfactory.filename,  wwwfactory.streamtype,  wwwfactory.assetbundlename);
			if(LoaderSetting_Method.IS_RELEASE_BUNDLE){
				
				FactoryAssetFromAssetBundle<TextAsset> loader = new FactoryAssetFromAssetBundle<TextAsset>();
				var loaderhundle = loader.loadAsync(wwwfactory.assetbundlename, wwwfactory.filename, true, true);
				while(loaderhundle.MoveNext()){
					yield return true;
				}
				// Waits on both the enumerator and the loader's own flag.
				while(!loader.isLoaded){
					yield return true;
				}
				// A missing text asset yields null, which both branches below turn into an
				// _onerror call.
				Func<string> send = () => (loader.LoadAsyncResult) ? loader.LoadAsyncResult.text : null;


				getwww_threadresult = new ThreadAction.ThreadResult(wwwfactory.filename);

				OnWWWTextReadyAction = () => {

					if(getwww_threadresult.item != null){
						ExecuteAction(_callback_callback, getwww_threadresult.item as string);
					}else{
						_onerror("null response");
					}
				};
				// JSON text is preprocessed by GetWWWText before OnWWWTextReady parses it, while
				// XML text goes straight to parsing.
				if(wwwfactory.streamtype == LoaderSetting.pathType.Json){
					// Json
					wwwFactoryCache.from.StartCoroutine(GetWWWText(send(), OnWWWTextReady, _onerror));
				}else{
					// XML
					getwww_threadresult.item = send();
					OnWWWTextReadyAction();
				}

				yield break;
			}
		}

		if(wwwfactory.from.assetbundle != null){
			mGUIMessage += string.Format("     4-1-1. wwwfactory.Connect() ...{0}  |  {1}\n",wwwfactory.Name, wwwfactory.filename);
		}
		var wwfactoryconnect = wwwfactory.Connect();
		while(wwfactoryconnect.MoveNext()){
			yield return true;
		}
		Func<bool> connecting = () => (object)wwwfactory.wwwResponse == null;
		if(wwwfactory.from.assetbundle != null){
			mGUIMessage += string.Format("     4-1-3. connecting. ...{0}  |  {1}\n",wwwfactory.Name, wwwfactory.filename);
		}

		while(connecting()){
			yield return true;
		}
		if(wwwfactory.from.assetbundle != null){
			mGUIMessage += string.Format("     4-1-4. wwwfactory.Connect() ...{0}  |  {1}\n",wwwfactory.Name, wwwfactory.filename);
		}

		if(wwwfactory.wwwResponse == null){
			if(develop)Debug.LogError("wwwResponse is Null!  at {0}", wwwfactory.filename);
			mGUIMessage += string.Format("     4-1-2-9. wwwfactory.Connect() ...null wwwResponse\n");
			_finalize();
			yield break;
		}
		wwwResult = wwwfactory.wwwResponse;


		delegete_loading();

		#region TIMEOUT RESPONSE
		float last_progress_time = Time.realtimeSinceStartup;
		float last_progress_value = 0;
		// Stall timer that restarts whenever progress changes. With ACCESS_API_TIMEOUT at 30, a
		// download stuck at 0.4 since 10 s fails just after 40 s, while a slow but moving one
		// never times out.
		Func<bool> isTimeout = () => {
			if(last_progress_value != wwwResult.progress){
				last_progress_time = Time.realtimeSinceStartup;
				last_progress_value = wwwResult.progress;
			}
			return (Time.realtimeSinceStartup - last_progress_time) > LoaderSetting.instance.ACCESS_API_TIMEOUT;
		};
		#endregion

		//for IOS compatibillity
		var loop = new TryLoop()
			.setMethod(() => {
				_progress(wwwResult.progress);
				// Polling continues while progress moves, there is no error and the download is
				// unfinished.
				return !isTimeout() && wwwResult.error == null && !wwwResult.isDone;
			});

		while(loop.Next()){
			yield return true;
		}

		if(wwwfactory.from.assetbundle != null){
			mGUIMessage += string.Format("     4-1-3. www.isDone ...{0}  |  {1} | isDone: {2} | error: {3}\n",wwwfactory.Name, wwwfactory.filename, wwwfactory.wwwResponse.isDone, wwwfactory.wwwResponse.error);
		}
 
		// loadtime covers connecting and downloading. starttime is then reset so that parsetime
		// covers only parsing and setParams.
		info.From.loadtime = Time.realtimeSinceStartup - info.From.starttime;
		if(isTimeout()){
			var mes = string.Format("Time-out of the API in the application. \n{0}, {1}\n {2}", wwwfactory.streamtype, wwwResult.url, post);
			Debug.LogWarning(mes);
			_onerror(mes);
		}else{
			//response
			starttime = Time.realtimeSinceStartup;
			parser<T>(wwwfactory, _callback_callback, _onerror);
		}
	}

	void accessLog(WWWFactory wwwfactory){
		if(develop && LoaderSetting_Method.isLoadStreamingDebugType(wwwfactory))
		{
			//access
			Debug.Log("@access\n{0}", wwwResult.url);

			if(wwwResult.url.StartsWith("http")){
				//POST
				if(wwwfactory.form_collection != null && wwwfactory.form_collection.Count > 0) 
				{
					// Kept in post so that timeout and error messages can show the form fields.
					post = string.Join(",\n", wwwfactory.form_collection.Select(c => string.Format (" {0}={1}", c.Key, c.Value)).ToArray());
					Debug.Log("@post\n{0}", post);
				}
			}
		}
	}

	void parser<T>(WWWFactory wwwfactory, Action<T>  _callback, Action<string> _onerror) where T : class 
	{
		string _resp = null;
		Func<string> get_responseHeaders = () => {
			// Headers are joined once when first needed and then reused. Before completion, or
			// with no headers, the result stays null.
			if(string.IsNullOrEmpty(_resp)){
				if(wwwResult.isDone){
					if(wwwResult.responseHeaders.Count > 0){
						_resp = string.Join("\n, ", wwwResult.responseHeaders.Select(c => string.Format (" {0}={1}", c.Key, c.Value)).ToArray());
					}
				}
			}
			return _resp;
		};
		if(develop && LoaderSetting_Method.isLoadStreamingDebugType(wwwfactory)){
			//response
			Debug.Log("@response\n{0}\n isDone : {1}\n error:{2}", wwwResult.url, wwwResult.isDone, wwwResult.isDone ? wwwResult.error : "empty");
			Debug.Log("@responseHeaders\n{0}", get_responseHeaders());
		}
		if(wwwResult.error != null) {
			// A transport error takes precedence over completion.
			_onerror(string.Format("{0} \n\npost---------\n{1}\n\nmessage---------\n{2}\n\nurl---------\n{3}", get_responseHeaders(), post, wwwResult.error, wwwResult.url));
		}else if(wwwResult.isDone){
			try {
				if(develop && LoaderSetting_Method.isLoadStreamingDebugType(wwwfactory) && wwwResult.assetBundle == null && !string.IsNullOrEmpty(wwwResult.text))
				{
					var size = 9999;

					var len = wwwResult.text.Length;
					var start_index = 0;
					// Debug body logging in chunks of 9999. For 25000 characters count is 2 and
					// the first chunk starts at 0. With Debug_LoadStreaming_LargeString set, a
					// second chunk starts at 9998, since each start is a multiple of len - 1.
					// Without the flag only the first chunk is logged, followed by a size warning.
					int count = wwwResult.text.Length / size;
					if(wwwResult.text.Length > size){
						len = size;
					}
					while(true){

						Debug.Log("@responseBody\n{0}", wwwResult.text.Substring((start_index++ * (len - 1)), len));
						if(count > start_index && LoaderSetting.instance.Debug_LoadStreaming_LargeString){
							continue;
						}
						if(count > start_index){
							Debug.LogWarning("Log string to Large! at {0}", typeof(T));
						}
						break;
					};
				}
				// Exceptions thrown synchronously by the subclass's ExecuteAction are caught below
				// and reported with the post data.
				ExecuteAction<T>(_callback, _onerror, wwwResult);
				

			} catch (Exception e) {
				Debug.LogError("Exception \n{0}", e);
				Debug.LogWarning("error! ...from ExecuteAction this: {0}\ncallback: {1}\ntypeof: {2}", this, _callback,  typeof(T));
				
				_onerror(string.Format(" ... {0}\n post : \n{1}\n response : \n{2}", post, get_responseHeaders(), e));
			}
		}else{
			//loaded..
			_onerror("TryLoop Maximum!");
		}
	}
	
	public static System.Collections.IEnumerator Get(
		Func<WWW> getwww,
		Action<WWW> callback,
		Action<WWW> error
		)
	{
		// Waits until Unity's cache system is ready before the WWW is created.
		while(!Caching.ready)
			yield return true;

		var www = getwww();

		//for IOS compatibillity
		var loop = new TryLoop()
			.setMethod(()=>{
				return www.error == null && !www.isDone;
			});

		while(loop.Next()){
			yield return true;
		}


		if(www.error != null) {
			Debug.LogWarning(string.Format("{0} ... {1}\n{2}", null,www.error, www.url));
			// error receives the WWW in every failing case, including a throw from callback. The
			// WWW is disposed after these callbacks return, so neither callback should keep it.
			error(www);
		}else if(www.isDone){
			try {
				callback(www);

			} catch (Exception e) {
				Debug.LogWarning("error! ...from execute {0}", e);
				
				error(www);
			}
		}else{
			//loaded..
			Debug.LogWarning("TryLoop Maximum!");
			error(www);
		}
		www.Dispose();
		www = null;
	}

	protected System.Collections.IEnumerator GetWWWText(
		string str,
		Action callback,
		Action<string> onerror = null)
	{
		var isNull = true;
		if(!string.IsNullOrEmpty(str)){
			isNull = false;
			// The job writes into getwww_threadresult, so the caller must have assigned it first.
			getwww_threadresult.checkItem = true;
			getwww_threadresult.job = () => {
				//heavy task
				getwww_threadresult.item = LoaderSetting_Method.GetWWWText(str);
				// An empty preprocessed result also ends the wait below and is handled like empty
				// input.
				isNull = string.IsNullOrEmpty(getwww_threadresult.item as string);
			};
			Action<string> dummy = (s) => {
				//task is finished
			};
			ThreadAction.StartCoroutineAsync(getwww_threadresult.job, dummy, ref getwww_threadresult, checktype:0);
			while(!getwww_threadresult.isLoaded && !isNull){
				yield return true;
			}
		}
		try {
			// Empty input, an empty preprocessed result or a throw from callback all reach onerror
			// with the exception message. Without onerror, a new exception is thrown.
			if(isNull){
				Debug.LogWarning("[catch Exception] string is null @ {0}", wwwFactoryCache.filename);
				throw new Exception();
			}
			callback();
		} catch (Exception e) {
			if(onerror != null){
				onerror(e.Message);
			}else{
				throw new Exception();
			}
		}
		yield break;
	}

	protected void OnWWWTextReady()
	{
		try {
			OnWWWTextReadyAction();
		} catch (Exception e) {
			Debug.LogError("ExecuteAction. parse error! \n---------\n{0} \n\n--------------\n{1}", getwww_threadresult.item as string, e);
			// The new exception is caught in GetWWWText, which passes it to its onerror.
			throw new Exception();
		}
	}

	#endregion

	/// <summary>
	/// parser calls the WWW form on a completed response. The string form parses text into T and
	/// hands the result to callback.
	/// </summary>
	protected abstract void ExecuteAction<T>(Action<T> callback, Action<string> onerror, WWW www) where T : class;
	protected abstract void ExecuteAction<T>(Action<T> callback, string str) where T : class;

}
