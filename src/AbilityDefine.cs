/// <summary>
/// Ability kinds, targets and raised statuses (names as in the ability master).
/// </summary>
public static class AbilityDefine
{
	public enum eType
	{
		NONE = 0,
		STATUS_UP_WAVE_START,
		STATUS_UP_NEXT_WAVE,
		STATUS_UP_LOWHP,
		STATUS_UP_ENEMY_KILL,
		STATUS_UP_PLAYER_DEAD,
		STATUS_UP_TEAM_LAST,
		CURE_LOWHP,
		CURE_NEXT_WAVE,
		CURE_ENEMY_KILL,
		CRITICAL_UP,
		DRAIN_ATTACK,
		ADD_ABNORMAL,
		BARRIER_ABNORMAL,
		BARRIER_AROUND_AURA,
		UNITTYPE_DMGDOWN,
		FIX_BATTERY_DMGUP,
		GET_COIN_UP,
		SPGAUGE_STARTUP,
		SPGAUGE_COSTDOWN,
		SPGAUGE_HITCOUNTUP,
		STORMATK_SHORTEN,
	}

	public enum eStatusUpType
	{
		NONE = 0,
		ATK,
		DEF,
		SPEED,
		ATK_RANGE,
		ATK_COOLTIME,
	}

	public enum eTargetChar
	{
		NONE = 0,
		SELF,
		ALL,
	}
}
