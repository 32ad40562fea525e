/*
 * Reads a JSON string into a list of prefab parameters through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_AttachEnemy : LoadJsons<List<PrefabParameter>> {
	public static List<PrefabParameter> fromJson(string json){
		return LoadJsons.fromJson<List<PrefabParameter>>(json);
	}
}
