using System;

/// <summary>
/// Master row of one ability (key: ability id); enum-valued columns hold the enum member names.
/// </summary>
[Serializable]
public class AbilitySetting : ISetting
{
	public string name;
	public string type;
	public string explain_text;
	public float keeptime;
	public string target_char;
	public float value_1;
	public float value_2;
	public float value_3;
	public float value_4;
	public float value_5;
	public string value_handling;
	public string abnormal;
	public string status_up_list;
	public float hp_value;
	public string hp_value_handling;
	public int limit_count;
	public string unit_type;
}
