/*
 * Looks up one ability setting by id in the loaded table, returning null when absent.
 */
using UnityEngine;

public class AbilitySettingGetter : ISettingGetter<AbilitySetting>
{
	
	public static AbilitySetting GetAbilitySetting(string id)
	{
		var dic = ISettingGetter <LitJson.JsonData, AbilitySetting>.GetAll() ;
		if (dic != null && dic.ContainsKey(id))
			return dic [id];

		return null;
	}
	
}
