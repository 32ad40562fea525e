using System;

/// <summary>
/// Master row of one equipment (key: equip id); its effect is looked up by equip_effect_type.
/// </summary>
[Serializable]
public class MstEquip : ISetting
{
	public string equip_name;
	public string caption;
	public int equip_rare;
	public int equip_level_max;
	public int equip_library_id;
	public string equip_effect_type;

	public EquipEffect equip_effect {
		get { return string.IsNullOrEmpty(equip_effect_type) ? null : EquipEffectGetter.GetEquipEffect(equip_effect_type); }
	}

	public string effect_explain_text {
		get { var e = equip_effect; return e == null ? string.Empty : string.Format(e.eq_explain_text, e.eq_status); }
	}
}
