/// <summary>
/// Combo skill kinds, targets and the statuses a status-up skill raises (names as in the skill master).
/// </summary>
public static class ComboSkillDefine
{
	public enum eType
	{
		ALL = -1,
		NONE = 0,
		CURE,
		STATUS_UP,
		ATK_UP,
		ATK_UP_SLOWLY_DMG,
		ATK_UP_HP_CUT,
		DEF_UP,
		SPEED_UP,
		ATK_RANGE_UP,
		ATK_COOLTIME_UP,
		ADD_DAMAGE,
		ADD_ABNORMAL,
		CURE_ABNORMAL,
		NO_DAMAGE,
		ENEMYATK_TARGET,
		ENEMYATK_NOTARGET,
		BREAK_DMGWALL,
		SUICIDE_ALL_CURE,
		UNITTYPE_DMGDOWN,
		HP_DRAIN,
		SP_DOWN,
		ELEMENTBOSS_DMGUP,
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
		ENEMY_ALL,
		BOSS,
		LOWER_HP,
		NEAR_GROUP,
		TARGET_CHARA,
		UNITTYPE,
	}
}
