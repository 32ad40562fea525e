/*
 * Reads a JSON string into a list of battle start messages through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_BattleStartMessage : LoadJsons<List<BattleStartMessageData>> {
	public static List<BattleStartMessageData> fromJson(string json){
		return LoadJsons.fromJson<List<BattleStartMessageData>>(json);
	}
}
