/*
 * Reads a JSON string into a list of combo skills through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_ComboSkillSetting : LoadJsons<List<ComboSkill>> {
	public static List<ComboSkill> fromJson(string json){
		return LoadJsons.fromJson<List<ComboSkill>>(json);
	}
}
