using System;
using System.Linq;
using UnityEngine;
using LitJson;

/// <summary>
/// Master row of one monster (key: inventory id); its stats, art, model and battle values.
/// </summary>
[Serializable]
public class MstMonster : ISetting
{
	public string inventoryId;
	// The key under the name that the develop viewer reads.
	public string inventory_id { get { return inventoryId; } }
	public string name;
	public string abbreviation;
	public int type;
	public int rare;
	public int attribute;
	public int cost;
	public int character_id;
	public int library_id;
	public string profile_id;
	public int level_max;
	public int max_limitbreak_count;
	public int growth_type;
	public int hit_point;
	public int hit_point_max;
	public int hit_point_max2;
	public int attack;
	public int attack_max;
	public int attack_max2;
	public int defence;
	public int moving_force;
	public int critical_rate;
	public int back_cure;
	public float cool_time;
	public float attack_range_rate;
	public float strike_force;
	public string skill_id;
	public string comboskill;
	public string ability_id;
	public string attack_style;
	public string Abnormal;
	public string icon_name;
	public string bundle;
	[System.Xml.Serialization.XmlIgnore] public string assetbundle { get { return bundle; } set { bundle = value; } }
	public string image;
	public string mdl_name;
	public string resource;
	public string motion_prof;
	public string weapon_prof;
	public string weapon_default;
	public string weapon_attack;
	public string weapon_skill;
	public string weapon_guts;
	public string weapon_comboskill;
	public bool use_voice;
	public bool is_explosion_death;

	[System.Xml.Serialization.XmlIgnore] public Utility.CryptInt mCryptAttack { get; set; }
	[System.Xml.Serialization.XmlIgnore] public Utility.CryptInt mCryptDefence { get; set; }

	public string getCharacterNameHead(int length)
	{
		if (string.IsNullOrEmpty(mdl_name)) return string.Empty;
		return mdl_name.Length > length ? mdl_name.Substring(0, length) : mdl_name;
	}

	public string assetbundle_voice {
		get { return string.Format(LoaderSetting.sound_asset_character_voice, getCharacterNameHead(3)); }
	}

	public string getVoiceClipname(int number)
	{
		return string.Format("{0}_{1:00}", getCharacterNameHead(3), number);
	}

	/// <summary>
	/// Puts the model in its profile pose: the profile weapon and the profile motion.
	/// </summary>
	public void SetDetailPause(GameObject model)
	{
		if (model == null) return;
		if (!string.IsNullOrEmpty(weapon_prof)) ObjectCharacterBase.SetWeapon(model, weapon_prof);
		if (!string.IsNullOrEmpty(motion_prof)) AnimationCaller.Play(model, motion_prof);
	}

	/// <summary>
	/// The asset bundle of the monster whose model is mdl; empty when no master has it.
	/// </summary>
	public static string getAssetBundleNameUtility(string mdl)
	{
		var mst = ISettingGetter<JsonData, MstMonster>.GetAll().Values.FirstOrDefault(c => c.mdl_name == mdl);
		return (mst == null || mst.bundle == null) ? string.Empty : mst.bundle;
	}
}
