/*
 * Reads a JSON string into one MathMentData object through the shared LoadJsons helper.
 */
using UnityEngine;

public class LoadJsons_MathStatussetting : LoadJsons<MathStatussetting.MathMentData> {
	public static MathStatussetting.MathMentData fromJson(string json){
		return LoadJsons.fromJson<MathStatussetting.MathMentData>(json);
	}
}
