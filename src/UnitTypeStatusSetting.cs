using System;

/// <summary>
/// Battle values of one unit type (key: the BattleDefine.UNIT_TYPE name).
/// </summary>
[Serializable]
public class UnitTypeStatusSetting : ISetting
{
	public int critical_rate;
	public float cool_time;
	public float search_radius;
	public float move_speed;
	public string range_object;
	public string attack_range_size;
	public float attack_range_rate;
	public int back_cure;
}
