/*
 * Holds the battle's numeric tuning values, such as time scales, damage rates, storm gauge limits
 * and combo bonuses. They are read through a loader whose static helper returns the entry stored
 * under "common".
 */
using UnityEngine;
using System;

public class LoadJsons_MathStatussetting : ILoadJsonUserDefault<MathStatussetting> {
	/// <summary>
	/// Adds no behaviour and just returns the base API name.
	/// </summary>
	public override	string	getApiName()	{ return base.getApiName(); }
	public static	MathStatussetting	GetCommonMathStatus()
	{
		// Looks up the shared tuning row by the fixed key "common" on the loader's singleton.
		return GetInstance().Get ("common");
	}
}

[System.Serializable]
public class MathStatussetting : ISetting {
    public float    default_timescale   { get; set; }
    public float    fast_timescale      { get; set; }
    public float upper_limit_time { get; set; }
    public float lower_limit_time { get; set; }
    public float damage_critical        { get; set; }
    public string view_critical_string  { get; set; }
    public float damage_rand_rate       { get; set; }
    public float damage_rate            { get; set; }
    public int dying_rate               { get; set; }
    public float spin_push_power        { get; set; }
    public float storm_damage_rate      { get; set; }
    public float impact_damage_rate     { get; set; }
    public float push_power             { get; set; }
    public float storm_power            { get; set; }
    public float charge_damage_rate     { get; set; }
    public int storm_gauge_max          { get; set; }
    public int storm_gauge_stock_max    { get; set; }
    public int storm_gauge_enemy_death_bonus { get; set; }
    public int storm_gauge_type_bonus   { get; set; }

    public float change_reload_time     { get; set; }
    public float damage_attribute_rate  { get; set; }
    public float battle_navi_keep_time  { get; set; }
    public float battle_navi_keep_time_short    { get; set; }
    public float item_drop_up_rate  { get; set; }
    public int combo_type_bonus         { get; set; }
    public float combo_clear_time       { get; set; }

};
