/*
 * Reads a JSON string into a list of gimmick settings through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_GimmickSetting : LoadJsons<List<GimmickSetting>> {
	public static List<GimmickSetting> fromJson(string json){
		return LoadJsons.fromJson<List<GimmickSetting>>(json);
	}
}
