/*
 * Reads a JSON string into one label model settings object through the shared LoadJsons helper.
 */
using UnityEngine;

public class LoadJsons_Labelingsetting : LoadJsons<Labelingsetting.Label_ModelSettings> {
	public static Labelingsetting.Label_ModelSettings fromJson(string json){
		return LoadJsons.fromJson<Labelingsetting.Label_ModelSettings>(json);
	}
}
