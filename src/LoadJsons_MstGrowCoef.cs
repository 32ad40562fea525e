/*
 * Declares a loader, record type and getter for a table that holds three int coefficients, fast,
 * normal and slow, for each of eighteen level steps.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstGrowCoef : ILoadJsonUserDefault<MstGrowCoef>
{
}

[Serializable]
public class MstGrowCoef : ISetting
{
	/// <summary>
	/// Levels 1 to 6 come one by one, each as a fast, normal and slow triple.
	/// </summary>
	public int fast_1{ get; set; }
	public int normal_1{ get; set; }
	public int slow_1{ get; set; }
	public int fast_2{ get; set; }
	public int normal_2{ get; set; }
	public int slow_2{ get; set; }
	public int fast_3{ get; set; }
	public int normal_3{ get; set; }
	public int slow_3{ get; set; }
	public int fast_4{ get; set; }
	public int normal_4{ get; set; }
	public int slow_4{ get; set; }
	public int fast_5{ get; set; }
	public int normal_5{ get; set; }
	public int slow_5{ get; set; }
	public int fast_6{ get; set; }
	public int normal_6{ get; set; }
	public int slow_6{ get; set; }

	/// <summary>
	/// From 10 on, the steps are every fifth level up to 65, so the table has 54 columns in all.
	/// </summary>
	public int fast_10{ get; set; }
	public int normal_10{ get; set; }
	public int slow_10{ get; set; }
	public int fast_15{ get; set; }
	public int normal_15{ get; set; }
	public int slow_15{ get; set; }
	public int fast_20{ get; set; }
	public int normal_20{ get; set; }
	public int slow_20{ get; set; }
	public int fast_25{ get; set; }
	public int normal_25{ get; set; }
	public int slow_25{ get; set; }
	public int fast_30{ get; set; }
	public int normal_30{ get; set; }
	public int slow_30{ get; set; }
	public int fast_35{ get; set; }
	public int normal_35{ get; set; }
	public int slow_35{ get; set; }
	public int fast_40{ get; set; }
	public int normal_40{ get; set; }
	public int slow_40{ get; set; }
	public int fast_45{ get; set; }
	public int normal_45{ get; set; }
	public int slow_45{ get; set; }
	public int fast_50{ get; set; }
	public int normal_50{ get; set; }
	public int slow_50{ get; set; }
	public int fast_55{ get; set; }
	public int normal_55{ get; set; }
	public int slow_55{ get; set; }
	public int fast_60{ get; set; }
	public int normal_60{ get; set; }
	public int slow_60{ get; set; }
	public int fast_65{ get; set; }
	public int normal_65{ get; set; }
	public int slow_65{ get; set; }
}
public class MstGrowCoefGetter : ISettingGetter<MstGrowCoef>
{
}
