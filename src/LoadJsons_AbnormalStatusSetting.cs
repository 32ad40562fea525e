/*
 * Reads a JSON string into a list of abnormal status types through the shared LoadJsons helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadJsons_AbnormalStatusSetting : LoadJsons<List<AbnormalStatusType>> {
	public static List<AbnormalStatusType> fromJson(string json){
		return LoadJsons.fromJson<List<AbnormalStatusType>>(json);
	}
}
