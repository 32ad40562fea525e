/// <summary>
/// Reads per-unit-type tuning values from the loaded UnitTypeStatusSetting data. Each method looks
/// up the setting entry by the unit type's enum name, obtained with ToString, and returns a single
/// field. An enum member's name must therefore match a key in the data for its lookup to find an
/// entry. Every call repeats the lookup, since nothing is cached here.
/// </summary>
public class UnitTypeStatus
{
	public static int GetCriticalRate(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.critical_rate;
	}

	public static float GetCoolTime(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.cool_time;
	}

	public static float GetSearchRadius(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.search_radius;
	}

	public static float GetMoveSpeed(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.move_speed;
	}

	public static string GetRangeObject(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.range_object;
	}

	public static string GetAttackRangeSize(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.attack_range_size;
	}

	public static float GetAttackRangeRate(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.attack_range_rate;
	}

	public static int GetBackCureValue(BattleDefine.UNIT_TYPE unittype)
	{
		return ILoadJsonUserDefault<UnitTypeStatusSetting>
			.GetInstance()
			.Get(unittype.ToString())
			.back_cure;
	}
}
