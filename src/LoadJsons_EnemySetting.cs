/*
 * Reads a JSON string into a list of enemy data through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_EnemySetting : LoadJsons<List<EnemyDataBase>> {
	public static List<EnemyDataBase> fromJson(string json){
		return LoadJsons.fromJson<List<EnemyDataBase>>(json);
	}
}
