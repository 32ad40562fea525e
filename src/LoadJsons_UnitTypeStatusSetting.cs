/*
 * Maps a JSON array straight to a UnitTypeStatusSetting array with LitJson's JsonMapper.
 */
using UnityEngine;
using LitJson;

public class LoadJsons_UnitTypeStatusSetting : ILoadJsonUserDefault<UnitTypeStatusSetting> {
	public static UnitTypeStatusSetting[] fromJson(string json){
		return JsonMapper.ToObject<UnitTypeStatusSetting[]>(json);
	}
}
