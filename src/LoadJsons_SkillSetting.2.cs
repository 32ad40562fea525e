/*
 * Reads a JSON string into a list of skill types through LoadJsons.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_SkillSetting : LoadJsons<List<SkillType>> {
	public static List<SkillType> fromJson(string json){
		return LoadJsons.fromJson<List<SkillType>>(json);
	}
}
