/*
 * Parses JSON text into T with LitJson's JsonMapper. The WWW form first runs the response text
 * through GetWWWText, whose OnWWWTextReady step calls the string form. The string form then parses
 * as a ThreadAction job and passes the object to callback.
 */
using UnityEngine;
using LitJson;
using System;

public class LoadJsons:ILoadStreamingAssets {
	protected override void ExecuteAction<T>(Action<T> callback, string str)
	{
		ThreadAction.ThreadResult result = new ThreadAction.ThreadResult (typeof(T));
		result.checkItem = true;
		result.job = () => {
			result.item = JsonMapper.ToObject<T>(str);
		};
		ThreadAction.StartCoroutineAsync (result.job,callback ,ref result);
	}
	protected override void ExecuteAction<T>(Action<T> callback, System.Action<string> onerror, WWW www){
		base.getwww_threadresult=new ThreadAction.ThreadResult(www.url);
		base.OnWWWTextReadyAction = () => {
			ExecuteAction<T>(callback,base.getwww_threadresult.item as string);
		};
		wwwFactoryCache.from.StartCoroutine(base.GetWWWText(www.text,base.OnWWWTextReady,onerror));

	}
}
