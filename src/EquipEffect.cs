/*
 * Stores equipment-effect rows with their type, target, status and text, and looks one up by its
 * key in the loaded table, returning null when the key is absent.
 */
using System.Collections.Generic;
using LitJson;

public class LoadJsons_EquipEffect:ILoadJsonUserDefault<EquipEffect>
{
}


[System.Serializable]
public class EquipEffect:ISetting
{
	public int eq_effect_type{ get; set; }
	public int eq_target{ get; set; }
	public int eq_status{ get; set; }
	public string eq_explain_text{ get; set; }
}

public class EquipEffectGetter : ISettingGetter<EquipEffect>
{
	public static EquipEffect GetEquipEffect(string equip_effect_type_name)
	{
		// 一件列挙して該当の装備効果タイプがあるかチェック
		Dictionary<string, EquipEffect> datas = GetAll();
		if (datas.ContainsKey(equip_effect_type_name))
		{
			// 存在した場合、そのタイプ名を返す
			return datas[equip_effect_type_name];
		}
		return null;
	}

}
