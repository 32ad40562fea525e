using UnityEngine;

/// <summary>
/// Parses unit type status data.
/// </summary>
public class LoadJsons_UnitTypeStatusSetting : LoadJsons<UnitTypeStatusSetting.UnitTypeMent> {
	public static UnitTypeStatusSetting.UnitTypeMent fromJson(string json){
		return LoadJsons.fromJson<UnitTypeStatusSetting.UnitTypeMent>(json);
	}
}
