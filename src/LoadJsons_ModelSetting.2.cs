/*
 * Reads a JSON string into a list of model types through LoadJsons.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_ModelSetting : LoadJsons<List<ModelType>> {
	public static List<ModelType> fromJson(string json){
		return LoadJsons.fromJson<List<ModelType>>(json);
	}
}
