/*
 * Declares a loader, record type and getter for a master table whose records hold one int per
 * total_exp column. The columns step by one up to 6, then by five from 10 to 65, eighteen in all.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstBuildUp : ILoadJsonUserDefault<MstBuildUp>
{
}

[Serializable]
public class MstBuildUp : ISetting
{
	public int total_exp1{ get; set; }
	public int total_exp2{ get; set; }
	public int total_exp3{ get; set; }
	public int total_exp4{ get; set; }
	public int total_exp5{ get; set; }
	public int total_exp6{ get; set; }
	public int total_exp10{ get; set; }
	public int total_exp15{ get; set; }
	public int total_exp20{ get; set; }
	public int total_exp25{ get; set; }
	public int total_exp30{ get; set; }
	public int total_exp35{ get; set; }
	public int total_exp40{ get; set; }
	public int total_exp45{ get; set; }
	public int total_exp50{ get; set; }
	public int total_exp55{ get; set; }
	public int total_exp60{ get; set; }
	public int total_exp65{ get; set; }
}
public class MstBuildUpGetter : ISettingGetter<MstBuildUp>
{
}
