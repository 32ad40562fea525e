/*
 * Declares a loader, record type and getter for an equipment master table. For each level column
 * from 10 to 65 in steps of five, it holds an int total_exp value and a float correction value.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstEquipBuildUp : ILoadJsonUserDefault<MstEquipBuildUp>
{
}

[Serializable]
public class MstEquipBuildUp : ISetting
{
	public int eq_total_exp10{ get; set; }
	public int eq_total_exp15{ get; set; }
	public int eq_total_exp20{ get; set; }
	public int eq_total_exp25{ get; set; }
	public int eq_total_exp30{ get; set; }
	public int eq_total_exp35{ get; set; }
	public int eq_total_exp40{ get; set; }
	public int eq_total_exp45{ get; set; }
	public int eq_total_exp50{ get; set; }
	public int eq_total_exp55{ get; set; }
	public int eq_total_exp60{ get; set; }
	public int eq_total_exp65{ get; set; }

	/// <summary>
	/// The float columns share the level steps of the int columns above, twelve of each.
	/// </summary>
	public float eq_correction_10{ get; set; }
	public float eq_correction_15{ get; set; }
	public float eq_correction_20{ get; set; }
	public float eq_correction_25{ get; set; }
	public float eq_correction_30{ get; set; }
	public float eq_correction_35{ get; set; }
	public float eq_correction_40{ get; set; }
	public float eq_correction_45{ get; set; }
	public float eq_correction_50{ get; set; }
	public float eq_correction_55{ get; set; }
	public float eq_correction_60{ get; set; }
	public float eq_correction_65{ get; set; }
}
public class MstEquipBuildUpGetter : ISettingGetter<MstEquipBuildUp>
{
}
