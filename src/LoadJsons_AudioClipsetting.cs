/*
 * Reads a JSON string into one AudioClipsetting through the shared LoadJsons helper.
 */
using UnityEngine;

public class LoadJsons_AudioClipsetting : LoadJsons<AudioClipsetting> {
	public static AudioClipsetting fromJson(string json){
		return LoadJsons.fromJson<AudioClipsetting>(json);
	}
}
