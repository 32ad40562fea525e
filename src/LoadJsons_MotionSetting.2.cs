/*
 * Reads a JSON string into a list of motion sequence types through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_MotionSetting : LoadJsons<List<MotionSequenceType>> {
	public static List<MotionSequenceType> fromJson(string json){
		return LoadJsons.fromJson<List<MotionSequenceType>>(json);
	}
}
