/*
 * Defines combo skill settings and a Get that never throws: a failed lookup is logged as a warning
 * and an empty setting is returned in its place.
 */
using UnityEngine;
using System;

public class LoadJsons_ComboSkillSetting : ILoadJsonUserDefault<ComboSkillSetting>
{
	public override string getApiName()
	{
		return base.getApiName();
	}

	public static ComboSkillSetting Get(string index)
	{
		// Default returned when the lookup throws; callers then see an empty setting with null
		// strings and zero numbers.
		var r = new ComboSkillSetting ();
		try
		{
			// Replaces the default only when the lookup returns without throwing.
			r = ILoadJsonUserDefault<ComboSkillSetting>.GetInstance ().Get (index);
		}
		catch (Exception e) 
		{
			Debug.LogWarning ("LoadJsons_ComboSkillSetting.Get : index {0}, Exception {1}", index, e);
		}
		return  r;
	}
}

[System.Serializable]
public class ComboSkillSetting : ISetting
{
	public string skill_name { get; set; }
	public string skill_categoly { get; set; }
	public string skill_explain_text { get; set; }
	public string skill_combo_num { get; set; }
	public int skill_continuation  { get; set; }
	public string skill_multiple { get; set; }
	public string effective_unit_type { get; set; }
	public string target_char { get; set; }
	/// <summary>
	/// Five generic numeric parameters; nothing in this class gives them a fixed meaning.
	/// </summary>
	public float skill_value_1{ get; set; }
	public float skill_value_2{ get; set; }
	public float skill_value_3{ get; set; }
	public float skill_value_4{ get; set; }
	public float skill_value_5{ get; set; }
	public string value_handling { get; set; }
	public string skill_abnormal { get; set; }
	public string status_up_list { get; set; }
	public int skill_cost { get; set; }
	public string  element  { get; set; }
	public string unitType  { get; set; }
}
