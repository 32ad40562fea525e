using UnityEngine;

/// <summary>
/// Battle constants, kinds and the value-handling rule shared by skills, abilities and statuses.
/// </summary>
public static class BattleDefine
{
	/// <summary>
	/// Marks a battle character whose base values the skill values are taken against.
	/// </summary>
	public interface iBattleParam
	{
	}

	public enum UNIT_TYPE
	{
		NONE = 0,
		SHORT,
		MIDDLE,
		LONG,
		CURE,
		DEFENCE,
	}

	public enum ELEMENT_TYPE
	{
		NONE = 0,
		FIRE,
		WATER,
		WOOD,
		LIGHT,
		DARK,
	}

	public enum ENEMY_SKILL_TYPE
	{
		SKILL,
		SPECIAL,
		STORM,
		CHARGE,
		THROW,
	}

	/// <summary>
	/// Model setting keys, tried in this order.
	/// </summary>
	public enum MODELTYPE
	{
		HUMAN,
		MONSTER,
		LASER,
		MISSILE,
		WALL,
	}

	/// <summary>
	/// Touch and range collider prefabs that ColliderController loads.
	/// </summary>
	public enum COLLIDERTYPE
	{
		Capsule,
		Sphere,
		Box,
	}

	/// <summary>
	/// NONE: the value itself; PERCENTAGE: that percentage of the base value.
	/// </summary>
	public enum eValueHandling
	{
		NONE = 0,
		PERCENTAGE,
	}

	public const float _battle_frame_time = 1f / 30f;
	public const float _damage_ceil_under_limit = 0.001f;
	public const float BACK_PLAYER_CURE_TIME = 1f;
	public const float REVIVE_INVINCIBLE_TIME = 3f;

	public const int _minimum_player_number = 1;
	public const int _maximum_player_number = 5;
	public const int matrix_member_num = 5;
	public const int _max_chain_count = 999;
	public const int _push_trial_num = 8;
	public const int _enemy_skill_number_min = 1;
	public const int _enemy_skill_number_max = 10000;

	public static readonly Color _alive_color = Color.white;
	public static readonly Color _death_color = new Color(0.3f, 0.3f, 0.3f, 1f);
	public static readonly Color _default_stage_color = Color.white;
	public static readonly Color _skill_stage_color = new Color(0.35f, 0.35f, 0.45f, 1f);

	public const string _stage_name = "Stage";
	public const string _floor_name = "floor";
	public const string _transition_name = "transition";
	public const string _wall_name = "Wall";
	public const string _move_marker_name = ":move_marker";
	public const string _gimmick_name_head = "gimmick";
	public const string _laser_name_head = "laser";
	public const string _missile_name_head = "missile";
	public const string _laser_motion = "attack_laser";
	public const string _missale_motion = "attack_missile";

	public const string _action_type_attack = "attack";
	public const string _action_type_move = "move";
	public const string _action_type_damage = "damage";
	public const string _action_type_dead = "dead";

	/// <summary>
	/// The amount a skill value gives: itself, or a percentage of the base value.
	/// </summary>
	public static float CalcAddParam(iBattleParam owner, eValueHandling handling, float base_value, float value)
	{
		switch (handling)
		{
		case eValueHandling.PERCENTAGE:
			return base_value * value / 100f;
		default:
			return value;
		}
	}

	/// <summary>
	/// Hits a unit type's normal attack is split into.
	/// </summary>
	public static int GetUnitTypeAtkNum(UNIT_TYPE type)
	{
		switch (type)
		{
		case UNIT_TYPE.SHORT:
			return 3;
		case UNIT_TYPE.MIDDLE:
		case UNIT_TYPE.DEFENCE:
			return 2;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Number label of a deck slot ("1" to "5") on the battle icons.
	/// </summary>
	public static string GetIconSpriteListName(string deckindex)
	{
		return "icon_number_" + deckindex;
	}

	/// <summary>
	/// Screen marker label of a player character (named by its slot); empty for others.
	/// </summary>
	public static string GetMarkerSpriteListName(string name)
	{
		int num;
		if (!int.TryParse(name, out num) || num < _minimum_player_number || num > _maximum_player_number)
		{
			return string.Empty;
		}
		return "marker_number_" + num;
	}
}
