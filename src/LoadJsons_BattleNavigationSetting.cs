/*
 * Reads a JSON string into a list of battle navigation entries through the shared LoadJsons
 * helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_BattleNavigationSetting : LoadJsons<List<BattleNavigationData>> {
	public static List<BattleNavigationData> fromJson(string json){
		return LoadJsons.fromJson<List<BattleNavigationData>> (json);
	}
}
