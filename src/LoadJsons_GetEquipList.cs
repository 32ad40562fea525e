/*
 * Holds the user's equipment records; isLoadable returns false, so data comes in through the
 * all-user-data loader. locked prefers a lock state recorded by LoadJsons_SetLockEquipment over
 * the stored flag. CreateEffectExplainText formats an equipment's effect text using a
 * level-corrected value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using MyClassLibrary.EvGameData;

public class LoadJsons_GetEquipList: ILoadJsonUserDefault<EquipUserData>
{
	public override bool isLoadable()
	{
		return false;
	}
}

[Serializable]
public class EquipUserData : ISetting
{
	public EquipUserData(){}
	public string gameuserId { get; set; }
	public int id { get; set; }
	public int equipId { get; set; }
	public int level { get; set; }
	public int exp { get; set; }
	
	private bool _locked;
	public bool locked {
		get {
			// A recorded value of 0 means unlocked and any other value means locked; the stored
			// flag applies only when nothing is recorded.
			if( LoadJsons_SetLockEquipment.IsHaveLockEquipmentData( userEquipmentId ) ) {
				return !( LoadJsons_SetLockEquipment.GetLockEquipmentData( userEquipmentId ) == 0 );
			}
			return _locked;
		}
		set { _locked = value; }
	}
	
	public MyDateTime updateDate { get; set; }
	public MyDateTime createDate { get; set; }
	public int userEquipmentId { get; set; }	// ユーザーEQUIP_ID
	public int mstId { get; set; }
	
	public string CreateEffectExplainText(MstEquip mstEquip)
	{
		if(mstEquip.equip_effect != null)
		{
			//装備レベルに応じたカウント補正値をMasterのequip_statusに加算
			float val = mstEquip.equip_effect.eq_status;
			// For example, an eq_status of 10 plus a correction of 2.5 fills the text's {0} with
			// 12.5.
			val += UtilityGame.CalcCorrectionEquip(mstEquip.equip_rare, level);
			return string.Format(mstEquip.equip_effect.eq_explain_text, val);
		}
		return string.Empty;
	}
}
public class EquipUserDataGetter : ISettingGetter<EquipUserData>
{
	public static List<EquipUserData> GetList()
	{
		List<EquipUserData> list = (from c in ISettingGetter<JsonData, EquipUserData>.GetAll() select c.Value).ToList();
		return list;
	}
}
