/*
 * Reads a JSON string into a list of cut-ins through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_AttackSetting : LoadJsons<List<Cutin>> {
	public static List<Cutin> fromJson(string json){
		return LoadJsons.fromJson<List<Cutin>>(json);
	}
}
