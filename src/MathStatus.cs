/*
 * Holds the battle arithmetic and the tuning values it reads. MathStatusGetter copies each common
 * setting from LoadJsons_MathStatussetting when it is constructed. MathStatus keeps one lazily
 * built instance that the Get accessors read, and Reset drops it so the next access re-reads the
 * settings. The damage methods resolve both GameObjects to CharacterCore, compute a base hit from
 * offence and defence, and apply skill, storm, charge, impact, critical and unit-type modifiers.
 * Unit-type advantage follows one table: SHORT beats LONG, MIDDLE beats SHORT, LONG beats MIDDLE,
 * and CURE and DEFENCE beat each other.
 */
using System;
using UnityEngine;

/// <summary>
/// Each field is read once, at construction. Later changes to the common settings reach battle code
/// only after MathStatus.Reset.
/// </summary>
public class MathStatusGetter : ILoadJsonsUserConverter
{
	public float default_timescale = LoadJsons_MathStatussetting.GetCommonMathStatus().default_timescale;
	public float fast_timescale = LoadJsons_MathStatussetting.GetCommonMathStatus().fast_timescale;
	public float upper_limit_time = LoadJsons_MathStatussetting.GetCommonMathStatus().upper_limit_time;
	public float lower_limit_time = LoadJsons_MathStatussetting.GetCommonMathStatus().lower_limit_time;
	public float damage_critical = LoadJsons_MathStatussetting.GetCommonMathStatus().damage_critical;
	public string view_critical_string = LoadJsons_MathStatussetting.GetCommonMathStatus().view_critical_string;
	public float damage_rand_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().damage_rand_rate;
	public float damage_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().damage_rate;
	public int dying_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().dying_rate;
	public float spin_push_power = LoadJsons_MathStatussetting.GetCommonMathStatus().spin_push_power;
	public float storm_damage_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_damage_rate;
	public float impact_damage_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().impact_damage_rate;
	public float push_power = LoadJsons_MathStatussetting.GetCommonMathStatus().push_power;
	public float storm_power = LoadJsons_MathStatussetting.GetCommonMathStatus().storm_power;
	public float charge_damage_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().charge_damage_rate;
	public float change_reload_time = LoadJsons_MathStatussetting.GetCommonMathStatus().change_reload_time;
	public float damage_attribute_rate = LoadJsons_MathStatussetting.GetCommonMathStatus().damage_attribute_rate;
}

public class MathStatus
{
	private static MathStatusGetter _Getter;

	/// <summary>
	/// Built on first access and then shared; only Reset causes it to be rebuilt.
	/// </summary>
	public static MathStatusGetter Getter
	{
		get
		{
			if (_Getter == null)
			{
				_Getter = new MathStatusGetter();
			}
			return _Getter;
		}
	}

	public static void Reset()
	{
		_Getter = null;
	}

	/// <summary>
	/// Returns 0 when either object is null; otherwise the result is at least 1. Against a boss,
	/// the attacker's combo-skill bonus for the boss's element is added to offence before the base
	/// formula runs.
	/// </summary>
	public static int getDamage(GameObject attacker, GameObject diffender)
	{
		CharacterCore AtkChr = ObjectCharacterTemp.GetTemp<CharacterCore>(attacker);
		CharacterCore DefChr = ObjectCharacterTemp.GetTemp<CharacterCore>(diffender);
		Func<int, int, int> DamageBase = delegate(int Atk, int Def)
		{
			// The hit count divides the damage. A positive attack_count from the character setting
			// overrides the unit-type count, and otherwise a skill counts as one hit.
			int unitTypeAtkNum = BattleDefine.GetUnitTypeAtkNum(AtkChr.UnitType);
			if (0 < AtkChr.character_setting.attack_count)
			{
				unitTypeAtkNum = AtkChr.character_setting.attack_count;
			}
			else if (AtkChr.GaugeController.element.is_skill)
			{
				// When damage_flg is 1, offence is first scaled by direct_damage as a percentage.
				// For example, 150 turns 400 into 600, before _damage_ceil_under_limit is
				// subtracted and the result rounded up.
				unitTypeAtkNum = 1;

                //ダメージガチャが当たればダメージ
				if (AtkChr.GaugeController.element.damage_flg.Equals(1))
                {
                    //value_1は％指定
                    Atk = Mathf.CeilToInt((float)Atk * (float)AtkChr.GaugeController.element.direct_damage / 100f - BattleDefine._damage_ceil_under_limit);
                }
            }
			// Offence is divided by 10, defence is subtracted, and the result is split across the
			// hits, then rounded up after subtracting _damage_ceil_under_limit. For example, Atk
			// 500, Def 20 and 2 hits give 15 before that adjustment. A result of zero or less
			// becomes 1, so a hit never does zero.
			int num = Mathf.CeilToInt(((float)Atk / 10f - Def) / (float)unitTypeAtkNum - BattleDefine._damage_ceil_under_limit);
			return (num > 0) ? num : 1;
		};
		if (attacker == null || diffender == null)
		{
			return 0;
		}
		int num2 = 0;
		if (DefChr.IsBoss)
		{
			num2 = AtkChr.GetComboSkillElementBossAddAtk(DefChr.Element);
		}
	    return DamageBase(AtkChr.GaugeController.element.st_offence.Param + num2, DefChr.GaugeController.element.st_defence.Param);
	}

	/// <summary>
	/// Uses the base formula with only the unit-type hit count, then scales by impact_damage_rate.
	/// The floor of 1 is applied after the scaling.
	/// </summary>
	public static int getImpactDamage(GameObject attacker, GameObject diffender)
	{
		CharacterCore AtkChr = ObjectCharacterTemp.GetTemp<CharacterCore>(attacker);
		CharacterCore DefChr = ObjectCharacterTemp.GetTemp<CharacterCore>(diffender);
		Func<int, int, int> DamageBase = delegate(int Atk, int Def)
		{
			int num = Mathf.CeilToInt(((float)Atk / 10f - Def) / (float)BattleDefine.GetUnitTypeAtkNum(AtkChr.UnitType) - BattleDefine._damage_ceil_under_limit);
			num = Mathf.CeilToInt((float)num * GetImpactDamageRate() - BattleDefine._damage_ceil_under_limit);
			return (num > 0) ? num : 1;
		};
		if (attacker == null || diffender == null)
		{
			return 0;
		}
		return DamageBase(AtkChr.GaugeController.element.st_offence.Param, DefChr.GaugeController.element.st_defence.Param);
	}

	/// <summary>
	/// For a skill whose damage_flg is 0, this returns direct_damage and ignores dam. In every
	/// other case it adjusts dam and applies no minimum of 1.
	/// </summary>
	public static int getSkillAddDamage(GameObject attacker, GameObject diffender, int dam)
	{
		CharacterCore atk = ObjectCharacterTemp.GetTemp<CharacterCore>(attacker);
		CharacterCore def = ObjectCharacterTemp.GetTemp<CharacterCore>(diffender);
		if (atk.GaugeController.element.is_skill && atk.GaugeController.element.damage_flg.Equals((int)0))
		{
			return atk.GaugeController.element.direct_damage;
		}
		// Storm takes precedence: a character flagged as both storm and charge gets only the storm
		// rate.
		if (atk.GaugeController.element.is_storm)
		{
			dam = Mathf.CeilToInt((float)dam * GetStormDamageRate() - BattleDefine._damage_ceil_under_limit);
		}
		else if (atk.GaugeController.element.is_charge)
		{
			dam = Mathf.CeilToInt((float)dam * GetChargeDamageRate() - BattleDefine._damage_ceil_under_limit);
		}
		BattleDefine.UNIT_TYPE unittype_target = atk.UnitType;
		// The attribute bonus is at least 120 percent; damage_rate_attribute replaces it only when
		// higher. A nonzero damage_attribute is cast to a unit type and checked against the
		// defender's type. For example, dam 50 at 120 percent gives 60 before the under-limit
		// adjustment. With damage_attribute 0, no bonus applies.
		int damage_rate = 120;
		if (atk.GaugeController.element.damage_attribute != (int)0)
		{
			unittype_target = (BattleDefine.UNIT_TYPE)atk.GaugeController.element.damage_attribute;
			if(120 < atk.GaugeController.element.damage_rate_attribute)
			{
				damage_rate = atk.GaugeController.element.damage_rate_attribute;
			}
			if (JudgeOnFavoredTarget(unittype_target, def.UnitType))
			{
				dam = Mathf.CeilToInt((float)dam * (float)damage_rate / 100f - BattleDefine._damage_ceil_under_limit);
			}
		}
		return dam;
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so num runs from 0 to 99 and crit_rate acts
	/// as a percentage: 0 or less never crits, and 100 or more always does.
	/// </summary>
	public static bool JudgmentCritical(int crit_rate)
	{
		bool result = false;
		int num = UnityEngine.Random.Range(0, 100);
		if(num < crit_rate)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Scales a hit that is already computed by damage_critical, rounding up after the under-limit
	/// subtraction.
	/// </summary>
	public static int CalcCriticalDamage(int damage)
	{
		return Mathf.CeilToInt((float)damage * GetDamageCritical() - BattleDefine._damage_ceil_under_limit);
	}

	public static void view_critical(GameObject character)
	{
		Labeling.View<string>(character, GetViewCriticalString(), Labeling.BouceType.Critical, null);
	}

	/// <summary>
	/// Integer Random.Range excludes its maximum, so the spread is one short on the high side:
	/// point 100 with rate 0.1 yields -10 to 9.
	/// </summary>
	private static int setDamageRand(int point)
	{
		return UnityEngine.Random.Range((int)((float)point * GetDamageRandRate() * (-1)), (int)((float)point * GetDamageRandRate()));
	}

	/*! unit type相性補正(マスタデータなど含まないところ)
     * 指定したキャラ同士の属性相性を補正する。
     * simple属性相性補正
     * @note 自身アビリティ、敵アビリティ、コンボスキルを使わないところ用
     * @param[in]	アタッカー	attacker
     * @param[in]	ターゲット	deffencer
     * @retval	unit_type相性補正値
     */
	public static float GetUnitTypeCompatibleRateSimple(CharacterCore attacker, CharacterCore diffender)
	{
		// Returns damage_attribute_rate for an advantaged pair and 1.0 for every other pair,
		// including same-type matches.
		float damage = 1.0f;
		switch(attacker.UnitType)
		{
		case BattleDefine.UNIT_TYPE.SHORT:
			if(diffender.UnitType == BattleDefine.UNIT_TYPE.LONG)
				damage = GetDamageAttributeRate();
			break;
		case BattleDefine.UNIT_TYPE.MIDDLE:
			if(diffender.UnitType == BattleDefine.UNIT_TYPE.SHORT)
				damage = GetDamageAttributeRate();
			break;
		case BattleDefine.UNIT_TYPE.LONG:
			if(diffender.UnitType == BattleDefine.UNIT_TYPE.MIDDLE)
				damage = GetDamageAttributeRate();
			break;
		case BattleDefine.UNIT_TYPE.CURE:
			if(diffender.UnitType == BattleDefine.UNIT_TYPE.DEFENCE)
				damage = GetDamageAttributeRate();
			break;
		case BattleDefine.UNIT_TYPE.DEFENCE:
			if(diffender.UnitType == BattleDefine.UNIT_TYPE.CURE)
				damage = GetDamageAttributeRate();
			break;
		}
		return damage;
	}

	/*! unit type相性補正
     * 指定したキャラ同士の属性相性を補正する。
     * @param[in]	アタッカー	attacker
     * @param[in]	ターゲット	deffencer
     * @retval	unit_type相性補正値
     */
	public static float GetUnitTypeCompatibleRate(GameObject attacker, GameObject diffender)
	{
		// Each later check overwrites the earlier rate rather than multiplying it, so the order
		// sets priority. The defender's WEAK_BARRIER enemy skill beats its unit-type ability,
		// which beats its combo skill, which beats the plain table.
		CharacterCore AtkChr = ObjectCharacterTemp.GetTemp<CharacterCore>(attacker);
		CharacterCore DefChr = ObjectCharacterTemp.GetTemp<CharacterCore>(diffender);

		float damage = 1.0f;
		damage = GetUnitTypeCompatibleRateSimple(AtkChr,DefChr);
		//コンボスキルが有効なら
		if (DefChr.IsEffectiveComboSkill(ComboSkillDefine.eType.UNITTYPE_DMGDOWN) == true)
		{
			// The combo-skill and ability rates depend only on the attacker's type, so they can
			// replace the rate even for pairs with no advantage.
			damage = DefChr.GetComboSkillUnitTypeDmgDownRate(AtkChr.UnitType);
		}
		//単純アビリティが有効なら
		if (DefChr.GetEffectiveAbility(AbilityDefine.eType.UNITTYPE_DMGDOWN) != null)
		{
			damage = DefChr.GetAbilityUnitTypeDmgDownRate(AtkChr.UnitType);
		}
        //エネミーの最大ダメージ減少スキルを見る
        CharacterCore.ENEMY_PARAM EnemyParam = DefChr.GetEnemySkillPattern(CharacterCore.eEnemySkillPatternType.WEAK_BARRIER);
        // WEAK_BARRIER applies only to advantaged pairs, using the same table as
        // JudgeOnFavoredTarget, and sets the rate to the pattern's Value01.
        if (EnemyParam != null)
        {
            switch (AtkChr.UnitType)
            {
                case BattleDefine.UNIT_TYPE.SHORT:
                    if (DefChr.UnitType == BattleDefine.UNIT_TYPE.LONG)
                    {
                        damage = EnemyParam.Value01;
                    }
                    break;
                case BattleDefine.UNIT_TYPE.MIDDLE:
                    if (DefChr.UnitType == BattleDefine.UNIT_TYPE.SHORT)
                    {
                        damage = EnemyParam.Value01;
                    }
                    break;
                case BattleDefine.UNIT_TYPE.LONG:
                    if (DefChr.UnitType == BattleDefine.UNIT_TYPE.MIDDLE)
                    {
                        damage = EnemyParam.Value01;
                    }
                    break;
                case BattleDefine.UNIT_TYPE.CURE:
                    if (DefChr.UnitType == BattleDefine.UNIT_TYPE.DEFENCE)
                    {
                        damage = EnemyParam.Value01;
                    }
                    break;
                case BattleDefine.UNIT_TYPE.DEFENCE:
                    if (DefChr.UnitType == BattleDefine.UNIT_TYPE.CURE)
                    {
                        damage = EnemyParam.Value01;
                    }
                    break;
            }
        }

		return damage;
	}

	/// <summary>
	/// The GameObject and CharacterCore overloads narrow their arguments to unit types and defer to
	/// the table overload.
	/// </summary>
	public static bool JudgeOnFavoredTarget(GameObject attacker, GameObject deffencer)
	{
		return JudgeOnFavoredTarget(ObjectCharacterTemp.GetTemp<CharacterCore>(attacker),ObjectCharacterTemp.GetTemp<CharacterCore>( deffencer));
	}

	public static bool JudgeOnFavoredTarget(CharacterCore AtkChr, CharacterCore DefChr)
	{
		return JudgeOnFavoredTarget(AtkChr.UnitType,DefChr.UnitType);
	}

	public static bool JudgeOnFavoredTarget(BattleDefine.UNIT_TYPE AtkUnitType, BattleDefine.UNIT_TYPE DefUnitType)
	{
		// True only for an attacker's advantaged pair. The relation is one-way, except that CURE
		// and DEFENCE beat each other.
		bool is_on = false;
		switch(AtkUnitType)
		{
		case BattleDefine.UNIT_TYPE.SHORT:
			if(DefUnitType == BattleDefine.UNIT_TYPE.LONG)
				is_on = true;
			break;
		case BattleDefine.UNIT_TYPE.MIDDLE:
			if(DefUnitType == BattleDefine.UNIT_TYPE.SHORT)
				is_on = true;
			break;
		case BattleDefine.UNIT_TYPE.LONG:
			if(DefUnitType == BattleDefine.UNIT_TYPE.MIDDLE)
				is_on = true;
			break;
		case BattleDefine.UNIT_TYPE.CURE:
			if(DefUnitType == BattleDefine.UNIT_TYPE.DEFENCE)
				is_on = true;
			break;
		case BattleDefine.UNIT_TYPE.DEFENCE:
			if(DefUnitType == BattleDefine.UNIT_TYPE.CURE)
				is_on = true;
			break;
		}
		return is_on;
	}

	/// <summary>
	/// These accessors all read the cached MathStatusGetter, so whichever is called first builds it
	/// from the settings.
	/// </summary>
	public static float GetDefaultTimescale()
	{
		return Getter.default_timescale;
	}

	public static float GetFastTimescale()
	{
		return Getter.fast_timescale;
	}

	public static float GetUpperLimitOfChargeTime()
	{
		return Getter.upper_limit_time;
	}

	public static float GetLowerLimitOfChargeTime()
	{
		return Getter.lower_limit_time;
	}

	public static float GetDamageCritical()
	{
		return Getter.damage_critical;
	}

	public static string GetViewCriticalString()
	{
		return Getter.view_critical_string;
	}

	public static float GetDamageRandRate()
	{
		return Getter.damage_rand_rate;
	}

	public static float GetDamageRate()
	{
		return Getter.damage_rate;
	}

	public static int GetDyingRate()
	{
		return Getter.dying_rate;
	}

	public static float GetSpinPushPower()
	{
		return Getter.spin_push_power;
	}

	public static float GetStormDamageRate()
	{
		return Getter.storm_damage_rate;
	}

	public static float GetImpactDamageRate()
	{
		return Getter.impact_damage_rate;
	}

	public static float GetPushPower()
	{
		return Getter.push_power;
	}

	public static float GetStormPower()
	{
		return Getter.storm_power;
	}

	public static float GetChargeDamageRate()
	{
		return Getter.charge_damage_rate;
	}

	public static float GetChangeReloadTime()
	{
		return Getter.change_reload_time;
	}

	public static float GetDamageAttributeRate()
	{
		return Getter.damage_attribute_rate;
	}
}
