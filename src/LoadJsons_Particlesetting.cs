/*
 * Maps a JSON array straight to a Particlesetting array with LitJson.
 */
using UnityEngine;
using LitJson;

public class LoadJsons_Particlesetting : ILoadJsonUserDefault<Particlesetting> {
	public static Particlesetting[] fromJson(string json){
		return JsonMapper.ToObject<Particlesetting[]>(json);
	}
}
