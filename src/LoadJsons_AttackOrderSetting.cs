/*
 * Reads a JSON string into a list of attack phase types through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_AttackOrderSetting : LoadJsons<List<AttackPhaseType>> {
	public static List<AttackPhaseType> fromJson(string json){
		return LoadJsons.fromJson<List<AttackPhaseType>>(json);
	}
}
