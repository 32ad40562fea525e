/*
 * Reads a JSON string into a list of motion effect types through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_ModelEffectSetting : LoadJsons<List<MotionEffectType>> {
	public static List<MotionEffectType> fromJson(string json){
		return LoadJsons.fromJson<List<MotionEffectType>>(json);
	}
}
