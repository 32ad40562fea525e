/*
 * Declares a loader, record type and getter for a table with one int exp_table column per level
 * step. The steps are each level from 1 to 6, then every fifth level from 10 to 65, eighteen
 * columns in all.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstExpTable : ILoadJsonUserDefault<MstExpTable>
{
}

[Serializable]
public class MstExpTable : ISetting
{
	public int exp_table1{ get; set; }
	public int exp_table2{ get; set; }
	public int exp_table3{ get; set; }
	public int exp_table4{ get; set; }
	public int exp_table5{ get; set; }
	public int exp_table6{ get; set; }
	public int exp_table10{ get; set; }
	public int exp_table15{ get; set; }
	public int exp_table20{ get; set; }
	public int exp_table25{ get; set; }
	public int exp_table30{ get; set; }
	public int exp_table35{ get; set; }
	public int exp_table40{ get; set; }
	public int exp_table45{ get; set; }
	public int exp_table50{ get; set; }
	public int exp_table55{ get; set; }
	public int exp_table60{ get; set; }
	public int exp_table65{ get; set; }
}
public class MstExpTableGetter : ISettingGetter<MstExpTable>
{
}
