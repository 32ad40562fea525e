using UnityEngine;
using LitJson;
using System;

/// <summary>
/// Reads a game server answer as a JsonData tree, for ILoadJsonUserNlib.
/// </summary>
public class LoadJsonsNlib : LoadJsons {
	protected override void ExecuteAction<T>(Action<T> callback, string str)
	{
		ThreadAction.ThreadResult result = new ThreadAction.ThreadResult (typeof(T));
		result.checkItem = true;
		result.job = () => {
			result.item = JsonMapper.ToObject(str);
		};
		ThreadAction.StartCoroutineAsync (result.job,callback ,ref result);
	}
}
