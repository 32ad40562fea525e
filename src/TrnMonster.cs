/*
 * Holds one owned monster and derives its battle values from the MstMonster found by inventoryId
 * in the settings table. Every derived value is 0 when no master is found. Hit points and attack
 * come from UtilityGame by level, rarity and growth type; the other values are read straight from
 * the master.
 */
using System;
using LitJson;

/// <summary>
/// One monster the user owns (key: its user inventory id); battle values come from its master.
/// </summary>
[Serializable]
public class TrnMonster : ISetting
{
	int _id;
	/// <summary>
	/// Setting id also sets index to its text, e.g. 42 gives "42". userInventoryId reads and writes
	/// through id.
	/// </summary>
	public int id { get { return _id; } set { _id = value; index = value.ToString(); } }
	public int userInventoryId { get { return id; } set { id = value; } }
	public string gameuserId;
	public int inventoryId;
	public int level = 1;
	public int exp;
	public int limitbreakCount;
	public bool locked;
	public int order;
	public MyDateTime createDate;

	/// <summary>
	/// The table is looked up on every read, so each property below fetches it once into m.
	/// </summary>
	public MstMonster mst { get { return ISettingGetter<JsonData, MstMonster>.table(inventoryId.ToString()); } }

	public int calc_hitPoint { get { var m = mst; return m == null ? 0 : UtilityGame.CalcHp(level, m.level_max, m.hit_point, m.hit_point_max, m.hit_point_max2, m.rare, m.growth_type); } }
	public int calc_attack { get { var m = mst; return m == null ? 0 : UtilityGame.CalcAtk(level, m.level_max, m.attack, m.attack_max, m.attack_max2, m.rare, m.growth_type); } }
	public int calc_defence { get { var m = mst; return m == null ? 0 : m.defence; } }
	public int attribute { get { var m = mst; return m == null ? 0 : m.attribute; } }
	public int criticalRate { get { var m = mst; return m == null ? 0 : m.critical_rate; } }
	public int backCure { get { var m = mst; return m == null ? 0 : m.back_cure; } }
	public float coolTime { get { var m = mst; return m == null ? 0 : m.cool_time; } }
	public float attackRangeRate { get { var m = mst; return m == null ? 0 : m.attack_range_rate; } }
	public int movingForce { get { var m = mst; return m == null ? 0 : m.moving_force; } }
}
