/*
 * Declares a loader, record type and getter for an equipment table with one int column per level
 * step, from 10 to 65 in steps of five, twelve columns in all.
 */
using System;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_MstEquipExpTable : ILoadJsonUserDefault<MstEquipExpTable>
{
}

[Serializable]
public class MstEquipExpTable : ISetting
{
	public int eq_exp_table10{ get; set; }
	public int eq_exp_table15{ get; set; }
	public int eq_exp_table20{ get; set; }
	public int eq_exp_table25{ get; set; }
	public int eq_exp_table30{ get; set; }
	public int eq_exp_table35{ get; set; }
	public int eq_exp_table40{ get; set; }
	public int eq_exp_table45{ get; set; }
	public int eq_exp_table50{ get; set; }
	public int eq_exp_table55{ get; set; }
	public int eq_exp_table60{ get; set; }
	public int eq_exp_table65{ get; set; }
}
public class MstEquipExpTableGetter : ISettingGetter<MstEquipExpTable>
{
}
