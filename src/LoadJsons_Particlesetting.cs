using UnityEngine;

/// <summary>
/// Parses with JsonMapper directly rather than through LoadJsons.fromJson.
/// </summary>
public class LoadJsons_Particlesetting : LoadJsons<ParticleSetting.CharaCutin> {
	public static ParticleSetting.CharaCutin fromJson(string json){
		return JsonMapper.ToObject<ParticleSetting.CharaCutin>(json);
	}
}
