/*
 * Gathers game-side helpers and platform wrappers. UtilityGame derives stats, levels, experience,
 * sell values and asset names from master tables, and reads rarity-specific columns by building
 * property names such as "total_exp{rare}" and fetching them by reflection. ViewInfoMessage writes
 * formatted text into a UILabel that it either receives directly or finds by object name on first
 * use. AndroidTools copies text to the Android clipboard through cached Java handles.
 * InAppPurchaseManager wraps PaymentPlugin: Setup initializes it, each Update call polls its state
 * and reports to an IPaymentNotification, and Destruct releases it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Reflection;
using System;

public class UtilityGame
{
	/// <summary>
	/// Maps a grow_type code to the column prefix that CalcPoint combines with rarity. A code
	/// outside 1–3 makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	static public readonly Dictionary<int, string> GrowType = new Dictionary <int, string> () {
		{1, "fast"},
		{2, "normal"},
		{3, "slow"}
	};

	static public readonly int BreakUpNum = 5;	// 最高レアリティでの突破で増えるレベル
	static public readonly float SameElemBonus = 1.2f;	// パワーアップボーナス
	/// <summary>
	/// GetChrAssetFromNo groups character ids below 1000 into blocks of ChrThreshold + 1 = 51 ids
	/// per asset number.
	/// </summary>
	static public readonly int ChrThreshold = 50;
	/// <summary>
	/// カンストのレベル
	/// +5はレベルキャップ突破1回ごとに上昇するため
	/// </summary>
	public static int CalcMaxLv(int level_max, int limit_break_count)
	{
		// Example: level_max 60 with 2 limit breaks gives 60 + 5 * 2 = 70.
		return level_max + UtilityGame.BreakUpNum * limit_break_count;
	}
	/// <summary>
	/// hp の計算
	/// </summary>
	public static int CalcHp(int now_lv, int level_max, int min_hp, int max_hp1, int max_hp2, int rare, int grow_type)
	{
		// CalcHp, CalcAtk and CalcSpd all share CalcPoint and differ only in parameter names, so
		// one growth curve rule covers all three stats.
		return CalcPoint(now_lv, level_max, min_hp, max_hp1, max_hp2, rare, grow_type);
	}
	/// <summary>
	/// attack の計算
	/// </summary>
	public static int CalcAtk(int now_lv, int level_max, int min_atk, int max_atk1, int max_atk2, int rare, int grow_type)
	{
		return CalcPoint(now_lv, level_max, min_atk, max_atk1, max_atk2, rare, grow_type);
	}
	/// <summary>
	/// speed の計算
	/// </summary>
	public static int CalcSpd(int now_lv, int level_max, int min_spd, int max_spd1, int max_spd2, int rare, int grow_type)
	{
		return CalcPoint(now_lv, level_max, min_spd, max_spd1, max_spd2, rare, grow_type);
	}

	/// <summary>
	/// Has three regimes. Level 1 or below returns min_point. Above max_lv it extrapolates past
	/// max_point1 toward max_point2. Otherwise it scales min_point→max_point1 by a coefficient in
	/// ten-thousandths, read from the MstGrowCoef row keyed by the level string.
	/// </summary>
	private static int CalcPoint(int now_lv, int max_lv, int min_point, int max_point1, int max_point2, int rare, int grow_type)
	{
		if (1 >= now_lv)
		{
			return min_point;
		}

		if (now_lv > max_lv)
		{
			// Each level past the cap adds one twentieth of (max_point2 - max_point1). Example:
			// max1 1000, max2 1200, 5 levels over gives 1000 + 200 / 20 * 5 = 1050.
			return max_point1 + (int)Mathf.FloorToInt( (max_point2 - max_point1) / 20.0f * (now_lv - max_lv)  );
		}


		MstGrowCoef mstGrowCoef = ISettingGetter<JsonData, MstGrowCoef>.table(now_lv.ToString());
		// A missing coefficient row for this level yields 0, not min_point, so callers see a zero
		// stat.
		if(null == mstGrowCoef)
		{
			Debug.LogWarning("CalcPoint: MstGrowCoef is null");
			return 0;
		}

		// Column name is grow prefix plus rarity. Example: grow_type 2, rare 30 reads property
		// "normal_30".
		string string_format = string.Format("{0}_{1}", UtilityGame.GrowType[grow_type], rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstGrowCoef>(mstGrowCoef, string_format);

		object data = pinfo.GetValue(mstGrowCoef, null);

		// A non-int column yields 0 instead of throwing on the cast below.
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcPoint: {0} is not int", string_format);
			return 0;
		}

		int bias = (int)data;
		
		// Computed in float and truncated. Example: min 100, max1 1100, bias 5000 gives 100 + 1000
		// * 0.5 = 600.
		return (int)(min_point + (max_point1 - (float)min_point) * bias / 10000.0f);
	}

	/// <summary>
	/// 売値(TP)を求める
	/// </summary>
	public static int CalcSellTP(int now_lv, int rare)
	{
		//	base値を取得
		MstDefines def = MstDefinesGetter.GetCommon();
		// Falls back to 100 when the common defines are missing or lack this rarity. Example:
		// level 10, base 100 gives (1 + 1.0) * 100 = 200.
		int base_tp = 100;

		if( null != def && def.rares_tp_base.ContainsKey(rare)){
			base_tp = def.rares_tp_base[rare];
		}
		
		//	(1 + Lv * 0.1) * baseTP
		return (int)( (1.0f + now_lv * 0.1f) * base_tp);
	}

	/// <summary>
	/// 売値(精霊)を求める
	/// </summary>
	public static int CalcSellSpirits(int rare)
	{
		//	対応無ければ0、あったら個数
		MstDefines def = MstDefinesGetter.GetCommon();
		// Stays 0 when the defines are missing or this rarity has no entry.
		int spirits = 0;
		
		if( null != def && def.rares_spirits.ContainsKey(rare)){
			spirits = def.rares_spirits[rare];
		}
		
		return spirits;
	}

	// 経験値から、レベルを求める
	public static int CalcLvFromTotalExp(int rare, int totalExp)
	{
		Dictionary<string, MstBuildUp> tables = ISettingGetter<JsonData, MstBuildUp>.GetAll();
		// Rows are keyed "1", "2", ... holding the cumulative exp needed to reach that level; the
		// scan starts at 2 because level 1 needs none. The loop runs one past tables.Count, so
		// exp beyond the last row returns the top level through the missing-row check.
		for(int i=2; i <= tables.Count + 1; ++i)
		{
			if (false == tables.ContainsKey (i.ToString ()))
			{
				//最終のテーブル超えてる
				return i-1;
			}
			
			MstBuildUp mstBuildUp = tables[i.ToString()];
			// Column is chosen by rarity, e.g. rare 20 reads "total_exp20".
			string string_format = string.Format("total_exp{0}", rare);
			PropertyInfo pinfo = MyRefretion.GetProperty<MstBuildUp>(mstBuildUp, string_format);
			object data = pinfo.GetValue(mstBuildUp, null);
			
			if(data.GetType() != typeof(int))
			{
				Debug.LogWarning("CalcLvFromTotalExp: {0} is not int", string_format);
				return 0;
			}
			
			int need_exp = (int)data;

			// A zero threshold ends the level range for this rarity, so the level before it is the
			// top reachable level.
			if( 0 == need_exp)
			{
				return i - 1;
			}
			
			// Example: rows 2 and 3 hold 100 and 250, totalExp 180. Row 2 (100) is reached, row 3
			// (250) is not, so the result is 2.
			if(need_exp > totalExp)
			{
				return i - 1;
			}
		}
		
		// Reached only when every key in the scanned range is present; this returns 0.
		Debug.LogWarning("CalcLvFromTotalExp: calc error  rare:{0}, toralExp:{1}", rare, totalExp);
		return 0;
	}

	// 総経験値から、レベルアップ後のexpを求める
	public static int CalcExpFromTotalExp(int rare, int totalExp)
	{
		//初期値、MAX
		int retExp = totalExp;

		// Uses the same scan as CalcLvFromTotalExp, but returns the exp earned past the last
		// reached threshold instead of the level.
		Dictionary<string, MstBuildUp> tables = ISettingGetter<JsonData, MstBuildUp>.GetAll();
		for(int i=2; i <= tables.Count + 1; ++i)
		{
			if (false == tables.ContainsKey (i.ToString ()))
			{
				//最終のテーブル超えてる
				return retExp;
			}
			
			MstBuildUp mstBuildUp = tables[i.ToString()];
			string string_format = string.Format("total_exp{0}", rare);
			PropertyInfo pinfo = MyRefretion.GetProperty<MstBuildUp>(mstBuildUp, string_format);
			object data = pinfo.GetValue(mstBuildUp, null);
			
			if(data.GetType() != typeof(int))
			{
				Debug.LogWarning("CalcExpFromTotalExp: {0} is not int", string_format);
				return 0;
			}
			
			int need_exp = (int)data;
			
			if( 0 == need_exp)
			{
				//探索に毎回0になって死ぬ
				return retExp;
			}
			
			//１つ下(i - 1)のLvの必要経験値N が入っているので、
			//現在のLvのTotalEXPから引くと (i - 1)Lvからi-Lvまでの値が出る
			
			//まずスルーして１つ上のテーブルへ

			if(need_exp > totalExp)
			{
				return retExp;
			}
			// Recomputed from totalExp each step, not accumulated, because thresholds are
			// cumulative. Example: thresholds 100 then 250 with totalExp 180 leave 80 when the 250
			// check stops the loop.
			retExp = totalExp - need_exp;
		}
		
		Debug.LogWarning("CalcExpFromTotalExp: calc error  rare:{0}, toralExp:{1}", rare, totalExp);
		return 0;
	}

	/// <summary>
	/// Returns the cumulative exp stored in the given level's row for this rarity. A missing level
	/// or non-int column yields 0.
	/// </summary>
	public static int CalcNowLvTotalExp(int rare, int now_lv)
	{
		//mst取得
		Dictionary<string, MstBuildUp> tables = ISettingGetter<JsonData, MstBuildUp>.GetAll();
		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.LogWarning("CalcNextExp: lv {0} is not define", now_lv);
			return 0;
		}

		//prop取得
		MstBuildUp mstBuildUp = tables[now_lv.ToString()];
		string string_format = string.Format("total_exp{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstBuildUp>(mstBuildUp, string_format);

		//値取得
		object data = pinfo.GetValue(mstBuildUp, null);
		
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExp: {0} is not int", string_format);
			return 0;
		}
		
		int Total_Exp = (int)data;

		return Total_Exp;
	}

	/// <summary>
	/// Returns the exp span from now_lv to now_lv + 1 as the difference of their cumulative
	/// thresholds.
	/// </summary>
	public static int CalcNextLvExp(int rare, int now_lv)
	{
		//mst取得
		Dictionary<string, MstBuildUp> tables = ISettingGetter<JsonData, MstBuildUp>.GetAll();
		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.LogWarning("CalcNextExp: lv {0} is not define", now_lv);
			return 0;
		}

		MstBuildUp mstBuildUp = tables[ now_lv.ToString() ];

		// At the last defined level there is no next row, so this returns 0.
		if (false == tables.ContainsKey ((now_lv + 1).ToString()))
		{
			Debug.LogWarning("CalcNextExp: lv {0} is not define", now_lv+1 );
			return 0;
		}
		
		MstBuildUp next_mstBuildUp = tables[ (now_lv + 1).ToString() ];

		//一個下のExp
		string string_format = string.Format("total_exp{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstBuildUp>(mstBuildUp, string_format);
		object data = pinfo.GetValue(mstBuildUp, null);
		
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExp: {0} is not int", string_format);
			return 0;
		}
		
		int min = (int)data;

		//次の
		PropertyInfo pinfo_next = MyRefretion.GetProperty<MstBuildUp>(next_mstBuildUp, string_format);
		// Both rows are MstBuildUp, so the property taken from the current row also reads the next
		// row.
		object data_next = pinfo.GetValue(next_mstBuildUp, null);
		
		if(data_next.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExp: {0} is not int", string_format);
			return 0;
		}
		
		int next_min = (int)data_next;
		
		//差を求める
		return Math.Max(next_min - min, 0);
	}

	/// <summary>
	/// Mirrors CalcLvFromTotalExp over the equipment table with "eq_total_exp{rare}" columns. A
	/// zero threshold or the end of rows stops the scan.
	/// </summary>
	public static int CalcLvFromTotalExpEquip(int rare, int totalExp)
	{
		Dictionary<string, MstEquipBuildUp> tables = ISettingGetter<JsonData, MstEquipBuildUp>.GetAll();
		
		for(int i=2; i <= tables.Count + 1; ++i)
		{
			if (false == tables.ContainsKey (i.ToString ()))
			{
				//最終のテーブル超えてる
				return i-1;
			}
			
			MstEquipBuildUp mstEquipBuildUp = tables[i.ToString()];
			string string_format = string.Format("eq_total_exp{0}", rare);
			PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipBuildUp>(mstEquipBuildUp, string_format);
			object data = pinfo.GetValue(mstEquipBuildUp, null);
			
			if(data.GetType() != typeof(int))
			{
				Debug.LogWarning("CalcLvFromTotalExp: {0} is not int", string_format);
				return 0;
			}
			
			int need_exp = (int)data;

			if( 0 == need_exp)
			{
				return i - 1;
			}
			
			if(need_exp > totalExp)
			{
				return i - 1;
			}
		}
		
		Debug.LogWarning("CalcLvFromTotalExpEquip: calc error  rare:{0}, toralExp:{1}", rare, totalExp);
		return 0;
	}

	// 総経験値から、レベルアップ後のexpを求める
	public static int CalcExpFromTotalExpEquip(int rare, int totalExp)
	{
		//初期値、MAX
		int retExp = totalExp;

		// Mirrors CalcExpFromTotalExp over the equipment table: the result is totalExp minus the
		// highest cumulative threshold reached.
		Dictionary<string, MstEquipBuildUp> tables = ISettingGetter<JsonData, MstEquipBuildUp>.GetAll();
		for(int i=2; i <= tables.Count + 1; ++i)
		{
			if (false == tables.ContainsKey (i.ToString ()))
			{
				//最終のテーブル超えてる
				return retExp;
			}
			
			MstEquipBuildUp mstEquipBuildUp = tables[i.ToString()];
			string string_format = string.Format("eq_total_exp{0}", rare);
			PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipBuildUp>(mstEquipBuildUp, string_format);
			object data = pinfo.GetValue(mstEquipBuildUp, null);
			
			if(data.GetType() != typeof(int))
			{
				Debug.LogWarning("CalcExpFromTotalExpEquip: {0} is not int", string_format);
				return 0;
			}
			
			int need_exp = (int)data;
			
			if( 0 == need_exp)
			{
				//探索に毎回0になって死ぬ
				return retExp;
			}
			
			//１つ下(i - 1)のLvの必要経験値N が入っているので、
			//現在のLvのTotalEXPから引くと (i - 1)Lvからi-Lvまでの値が出る
			
			//まずスルーして１つ上のテーブルへ

			if(need_exp> totalExp)
			{
				return retExp;
			}
			// Example: thresholds 50 and 120 with totalExp 70 leave 20 when the 120 check stops
			// the loop.
			retExp = totalExp - need_exp;
		}
		
		Debug.LogWarning("CalcExpFromTotalExpEquip: calc error  rare:{0}, toralExp:{1}", rare, totalExp);
		return 0;
	}

	/// <summary>
	/// Equipment counterpart of CalcNowLvTotalExp. It yields 0 for an undefined level or a non-int
	/// column.
	/// </summary>
	public static int CalcNowLvTotalExpEquip(int rare, int now_lv)
	{
		//mst取得
		Dictionary<string, MstEquipBuildUp> tables = ISettingGetter<JsonData, MstEquipBuildUp>.GetAll();
		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.LogWarning("CalcNextExpEquip: lv {0} is not define", now_lv);
			return 0;
		}

		//prop取得
		MstEquipBuildUp mstEquipBuildUp = tables[now_lv.ToString()];
		string string_format = string.Format("eq_total_exp{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipBuildUp>(mstEquipBuildUp, string_format);

		//値取得
		object data = pinfo.GetValue(mstEquipBuildUp, null);
		
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExpEquip: {0} is not int", string_format);
			return 0;
		}
		
		int Total_Exp = (int)data;

		return Total_Exp;
	}

	/// <summary>
	/// Equipment counterpart of CalcNextLvExp. Example: thresholds 50 and 120 give 70. The result
	/// is clamped at 0 when the next row holds a lower or zero value.
	/// </summary>
	public static int CalcNextLvExpEquip(int rare, int now_lv)
	{
		//mst取得
		Dictionary<string, MstEquipBuildUp> tables = ISettingGetter<JsonData, MstEquipBuildUp>.GetAll();
		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.LogWarning("CalcNextExpEquip: lv {0} is not define", now_lv);
			return 0;
		}

		MstEquipBuildUp mstEquipBuildUp = tables[ now_lv.ToString() ];

		if (false == tables.ContainsKey ((now_lv + 1).ToString()))
		{
			Debug.LogWarning("CalcNextExpEquip: lv {0} is not define", now_lv+1 );
			return 0;
		}
		
		MstEquipBuildUp next_mstEquipBuildUp = tables[ (now_lv + 1).ToString() ];

		//一個下のExp
		string string_format = string.Format("eq_total_exp{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipBuildUp>(mstEquipBuildUp, string_format);
		object data = pinfo.GetValue(mstEquipBuildUp, null);
		
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExpEquip: {0} is not int", string_format);
			return 0;
		}
		
		int min = (int)data;

		//次の
		PropertyInfo pinfo_next = MyRefretion.GetProperty<MstEquipBuildUp>(next_mstEquipBuildUp, string_format);
		object data_next = pinfo.GetValue(next_mstEquipBuildUp, null);
		
		if(data_next.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcNextExpEquip: {0} is not int", string_format);
			return 0;
		}
		
		int next_min = (int)data_next;
		
		//差を求める
		return Math.Max(next_min - min, 0);
	}

	// 補正値
	public static float CalcCorrectionEquip(int rare, int now_lv)
	{
		//mst取得
		Dictionary<string, MstEquipBuildUp> tables = ISettingGetter<JsonData, MstEquipBuildUp>.GetAll();
		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.LogWarning("CalcCorrectionEquip: lv {0} is not define", now_lv);
			return 0f;
		}

		//prop取得
		MstEquipBuildUp mstEquipBuildUp = tables[now_lv.ToString()];
		// Unlike the exp columns, this name has an underscore before the rarity, e.g.
		// "eq_correction_30". The column must hold a float.
		string string_format = string.Format("eq_correction_{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipBuildUp>(mstEquipBuildUp, string_format);

		//値取得
		object data = pinfo.GetValue(mstEquipBuildUp, null);
		
		if(data.GetType() != typeof(float))
		{
			Debug.LogWarning("CalcCorrectionEquip: {0} is not float", string_format);
			return 0f;
		}
		
		float correction = (float)data;
		
	
		return correction;
	}

	/// Powerupの経験値を求める
	public static int CalcPowerUpExp(int rare, int lv, int exp_base, int base_element, int powerup_element)
	{

		// Stays 1.0 unless the base and material share a non-zero element.
		float same_rate = 1.0f;
		//素材のlvを取得
		MstExpTable mstExpTable = ISettingGetter<JsonData, MstExpTable>.table(lv.ToString());
		// The row is chosen by the material's level and the column by its rarity, e.g.
		// "exp_table20".
		string string_format = string.Format("exp_table{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstExpTable>(mstExpTable, string_format);
		object data = pinfo.GetValue(mstExpTable, null);

		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcPowerUpExp: {0} is not int", string_format);
			return 0;
		}

		// base_element==powerup_elementかつ、天:1 < 地:2 < 人:3
		if ((0 != (int)base_element) && (base_element == powerup_element))
		{
			// Element 0 never receives the bonus, even when both sides are 0.
			same_rate = SameElemBonus;
		}

		// Example: table value 300, exp_base 200, same element gives (300 + 200) * 1.2 = 600.
		return (int)( ((int)data + exp_base) * same_rate);
	}

	// パワーアップ時に使用する‥?
	public static int CalcPowerUpPrice(int now_lv)
	{
		// Linear cost: level 7 costs 700.
		return (int)(now_lv * 100);//愛会話で100づつ上昇していたやつ
	}

	/// <summary>
	/// Equipment counterpart of CalcPowerUpExp: table value plus exp_base, with no element bonus.
	/// </summary>
	public static int CalcPowerUpEquipExp(int rare, int lv, int exp_base)
	{
		//素材のlvを取得
		MstEquipExpTable mstEquipExpTable = ISettingGetter<JsonData, MstEquipExpTable>.table(lv.ToString());
		string string_format = string.Format("eq_exp_table{0}", rare);
		PropertyInfo pinfo = MyRefretion.GetProperty<MstEquipExpTable>(mstEquipExpTable, string_format);
		object data = pinfo.GetValue(mstEquipExpTable, null);
		
		if(data.GetType() != typeof(int))
		{
			Debug.LogWarning("CalcPowerUpEquipExp: {0} is not int", string_format);
			return 0;
		}

		return (int)data + exp_base;
	}

	//mst_idを与えると、素材が「list」で返ってくる
	public static string[] CalcEvolMaterial(string mst_id)
	{
		//仕様決まってないので今は返さない
		return null;
	}

	/// <summary>
	/// Returns string.Empty, whereas CalcEvolMaterial returns null.
	/// </summary>
	public static string CalcEvolId(string mst_id)
	{
		//仕様決まってないので今は返さない
		return string.Empty;
	}

	public static int CalcEvolPrice(string mst_id)
	{
		//仕様決まってないので今は返さない
		return 0;
	}

	// ここから、ユーザLV、EXP周り

	public static int CalcUserLvFromTotalExp(int totalExp)
	{
		// Uses the same threshold scan as the card tables, but reads user_exp directly, so no
		// rarity or reflection is involved.
		Dictionary<string, MstUserLevel> tables = ISettingGetter<JsonData, MstUserLevel>.GetAll();
		
		for(int i=2; i <= tables.Count + 1; ++i)
		{
			if (false == tables.ContainsKey (i.ToString ()))
			{
				//最終のテーブル超えてる
				return i-1;
			}

			MstUserLevel mstUserLevel = tables[i.ToString()];
			int need_exp = mstUserLevel.user_exp;
			
			if(0 == need_exp)
			{
				return i - 1;
			}
			
			if(need_exp > totalExp)
			{
				return i - 1;
			}
		}
		
		Debug.LogWarning("CalcUserLvFromTotalExp: calc error  toralExp:{0}", totalExp);
		return 0;
	}

	public static int CalcUserNextExp(int now_lv)
	{
		//mst取得
		Dictionary<string, MstUserLevel> tables = ISettingGetter<JsonData, MstUserLevel>.GetAll();
		// Treats now_lv equal to the row count as the top level, which relies on rows being
		// numbered 1..Count.
		if( now_lv == tables.Count )
		{
			Debug.Log("CalcUserNextExp: Lv MAX !!");
			return 0;
		}

		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.Log("CalcUserNextExp: lv {0} is not define", now_lv);
			return 0;
		}
		
		MstUserLevel mstUserLevel = tables[ now_lv.ToString() ];
		
		if (false == tables.ContainsKey ((now_lv + 1).ToString()))
		{
			Debug.Log("CalcUserNextExp: lv {0} is not define", now_lv+1 );
			return 0;
		}
		
		// The result is the next row's user_exp minus the current row's, clamped at 0.
		MstUserLevel next_mstUserLevel = tables[ (now_lv + 1).ToString() ];
		
		//一個下のExp
		int min = mstUserLevel.user_exp;

		//次の
		int next_min = next_mstUserLevel.user_exp;
		
		//差を求める
		return Math.Max(next_min - min, 0);
	}

	public static int CalcUserTotalExp(int now_lv)
	{
		//mst取得
		Dictionary<string, MstUserLevel> tables = ISettingGetter<JsonData, MstUserLevel>.GetAll();
		// At the top level this returns 0 rather than that row's user_exp.
		if( now_lv == tables.Count )
		{
			Debug.Log("CalcUserTotalExp: Lv MAX !!");
			return 0;
		}

		if( false == tables.ContainsKey(now_lv.ToString()) )
		{
			Debug.Log("CalcUserTotalExp: lv {0} is not define", now_lv);
			return 0;
		}
		
		MstUserLevel mstUserLevel = tables[ now_lv.ToString() ];
		
		//値取得
		int Exp = mstUserLevel.user_exp;
		
		return Exp;
	}

	public static string GetCutinAsset(int id)
	{
		// Example: id 120 maps to asset number 120 / 51 + 1 = 3, giving "Cutin_3".
		return string.Format("Cutin_{0}", GetChrAssetFromNo(id) );
	}

	public static string GetCutinAssetFromChrType(string ChrType)
	{
		return string.Format("Cutin_{0}", GetChrAssetFromChrType(ChrType));
	}

	public static string GetCardAsset(int id)
	{
		return string.Format("CardAtlas_{0}", GetChrAssetFromNo(id) );
	}

	public static string GetIconAsset(string target_asset="")
	{
		// A null or empty argument selects "MenuIcon". Any other value is returned unchanged.
		if(string.IsNullOrEmpty(target_asset) )
		{
			return string.Format( "MenuIcon");
		}
		else
		{

			return string.Format( "{0}", target_asset);
		}
	}

	public static string GetChrIconAtlas(string spriteName, int rare)
	{
		// Rarities 0 and 10–25 use CharIcon00, and 30–45 use CharIcon01. Any other value also
		// falls back to CharIcon00.
		switch (rare)
		{
		case 0:
		case 10:
		case 15:
		case 20:
		case 25:
			return string.Format("CharIcon00");
		case 30:
		case 35:
		case 40:
		case 45:
			return string.Format("CharIcon01");
		}

		return "CharIcon00";
	}

	public static string GetItemIconAtlas()
	{
		return "ItemIcon";
	}

	public static string GetEquipIconAtlas()
	{
		return "EquipmentIcon";
	}

	/// <summary>
	///	カード大エフェクトの取得()
	/// </summary>
	public static string GetCardBigEffectAsset()
	{
		return string.Format( "Effect_Default");
	}

	/// <summary>
	///	カード詳細エフェクトの生成用のファイル名
	/// </summary>
	public static string GetCardBigEffectName(int rare, int UnitType)
	{
		// The tens digit selects the tier and the unit type selects the suffix. Example: rare 25
		// with SHORT gives tier 2, so "eff_ui_0001_01". An unknown tier or unit type returns
		// string.Empty.
		int rare_num = rare / 10;
		switch (rare_num)
		{
		//	R
		case 1:
			switch ((BattleDefine.UNIT_TYPE)UnitType)
			{
			case BattleDefine.UNIT_TYPE.MIDDLE:
				return "eff_ui_0000_00";
			case BattleDefine.UNIT_TYPE.SHORT:
				return "eff_ui_0000_01";
			case BattleDefine.UNIT_TYPE.LONG:
				return "eff_ui_0000_02";
			case BattleDefine.UNIT_TYPE.CURE:
				return "eff_ui_0000_03";
			case BattleDefine.UNIT_TYPE.DEFENCE:
				return "eff_ui_0000_04";
			}
			break;
		//	SR
		case 2:
			switch ((BattleDefine.UNIT_TYPE)UnitType)
			{
			case BattleDefine.UNIT_TYPE.MIDDLE:
				return "eff_ui_0001_00";
			case BattleDefine.UNIT_TYPE.SHORT:
				return "eff_ui_0001_01";
			case BattleDefine.UNIT_TYPE.LONG:
				return "eff_ui_0001_02";
			case BattleDefine.UNIT_TYPE.CURE:
				return "eff_ui_0001_03";
			case BattleDefine.UNIT_TYPE.DEFENCE:
				return "eff_ui_0001_04";
			}
			break;
		//	SSR
		case 3:
			switch ((BattleDefine.UNIT_TYPE)UnitType)
			{
			case BattleDefine.UNIT_TYPE.MIDDLE:
				return "eff_ui_0002_00";
			case BattleDefine.UNIT_TYPE.SHORT:
				return "eff_ui_0002_01";
			case BattleDefine.UNIT_TYPE.LONG:
				return "eff_ui_0002_02";
			case BattleDefine.UNIT_TYPE.CURE:
				return "eff_ui_0002_03";
			case BattleDefine.UNIT_TYPE.DEFENCE:
				return "eff_ui_0002_04";
			}
			break;
		//	UR
		case 4:
			switch ((BattleDefine.UNIT_TYPE)UnitType)
			{
			case BattleDefine.UNIT_TYPE.MIDDLE:
				return "eff_ui_0003_00";
			case BattleDefine.UNIT_TYPE.SHORT:
				return "eff_ui_0003_01";
			case BattleDefine.UNIT_TYPE.LONG:
				return "eff_ui_0003_02";
			case BattleDefine.UNIT_TYPE.CURE:
				return "eff_ui_0003_03";
			case BattleDefine.UNIT_TYPE.DEFENCE:
				return "eff_ui_0003_04";
			}
			break;
		//	MR
		case 5:
			switch ((BattleDefine.UNIT_TYPE)UnitType)
			{
			case BattleDefine.UNIT_TYPE.MIDDLE:
				return "eff_ui_0004_00";
			case BattleDefine.UNIT_TYPE.SHORT:
				return "eff_ui_0004_01";
			case BattleDefine.UNIT_TYPE.LONG:
				return "eff_ui_0004_02";
			case BattleDefine.UNIT_TYPE.CURE:
				return "eff_ui_0004_03";
			case BattleDefine.UNIT_TYPE.DEFENCE:
				return "eff_ui_0004_04";
			}
			break;
		}
		return string.Empty;
	}

	public static string GetCardBigAuraEffectName(int rare)
	{
		// Only rarities ending in 5, such as 15 or 25, get the aura. These are the same values
		// IsAfterEvolution reports as evolved.
		if(rare % 10 == 5)
		{
			return "eff_ui_0010_00";
		}
		return string.Empty;
	}

	public static string GetSelectNumSpriteName(int no)
	{
		// Zero-pads to two digits: 3 gives "card_num_03", while 123 stays "card_num_123".
		return string.Format("card_num_{0:00}", no);
	}

	public static int GetChrAssetFromChrType(string ChrType)
	{
		// Strips the "chara_" prefix and parses the remainder, so "chara_75" maps to 75 and then
		// to asset 2. A non-numeric remainder makes int.Parse throw.
		return GetChrAssetFromNo(int.Parse(ChrType.Replace("chara_", string.Empty)));
	}

	public static int GetChrAssetFromNo(int id)
	{
		// Ids 0–50 map to 1 and 51–101 map to 2. Every id from 1000 up shares asset number 100.
		if(1000 > id)
		{
			return id / (UtilityGame.ChrThreshold + 1) + 1;
		}
		return 100;
	}

	/// <summary>
	/// レアリティに対応したコラボスロットの数を返す
	/// </summary>
	public static int GetCooperationSlotNum(int rare)
	{
		// Stays 0 when the defines are missing or this rarity has no slot entry.
		int num = 0;
		MstDefines def = MstDefinesGetter.GetCommon();
		
		if( null != def && def.cooperation_slot.ContainsKey(rare))
		{
			num = def.cooperation_slot[rare];
		}
		return num;
	}

	/// <summary>
	/// 	GameObjectへデフォルトのSEを追加している
	/// </summary>
	public static void AddDefaultSE(GameObject obj)
	{
		// Does nothing unless the preload sound bundle is registered. An existing UIPlaySound is
		// reused before one is added, and it is then registered with AudioManager2 as an SE.
		string bundle_name = LoaderSetting.sound_asset_preload;
		//バンドルなかったら追加しない
		if(null != AssetBundleDLFromXML.instance.table(bundle_name))
		{
			UIPlaySound sePlayer = obj.GetComponent<UIPlaySound>();
			if( null == sePlayer)
			{
				sePlayer = obj.AddComponent<UIPlaySound>();
			}

			sePlayer.audioClip = new FactoryAssetFromAssetBundle<AudioClip>().load(bundle_name, LoaderSetting.sound_asset_se_defaultclip);

			SystemBase<AudioManager2>.Instance.AddAudio ( AudioManager2.eKind.SE, sePlayer);
		}
	}

	/// <summary>
	/// 	レアリティから進化済みかの判定
	/// </summary>
	public static bool IsAfterEvolution(int rare)
	{
		bool isAfter = false;
		// A non-zero ones digit marks evolution: 25 is evolved, 20 is not.
		if(0 < rare % 10)
		{
			isAfter = true;
		}

		return isAfter;
	}
}

// 情報表示モジュール
class ViewInfoMessage 
{
	/// <summary>
	/// Composite format string for View. When built from an object name, it is taken from the
	/// label's current text on first lookup.
	/// </summary>
	public string info_string_default;
	private string info_objectname;
	private UILabel _InfoMessage = null;

	public ViewInfoMessage(string name)
	{
		info_objectname = name;
	}

	/// <summary>
	/// Supplies the label directly, so the name lookup in InfoMessage is skipped.
	/// </summary>
	public ViewInfoMessage(UILabel label, string format)
	{
		_InfoMessage = label;
		info_string_default = format;
	}

	private UILabel InfoMessage
	{
		get
		{
			// The name lookup repeats on every access until a matching object is found. Once
			// found, the label and its text are cached.
			if (null == _InfoMessage)
			{
				GameObject info = GameObject.Find(info_objectname);
				if (null != info)
				{
					_InfoMessage = info.GetComponentInChildren<UILabel>();
					info_string_default = _InfoMessage.text;
				}
			}

			return _InfoMessage;
		}

	}

	public void View(params object[] args)
	{
		if (null != InfoMessage)
		{
			if (autoSetActive)
			{
				InfoMessage.gameObject.SetActive(true);
			}
			// args fill the format's placeholders, e.g. "{0}". The label stays unchanged if no
			// label is available.
			InfoMessage.text = System.String.Format(info_string_default, args);
		}
	}
	/// <summary>
	/// When true, View activates the label's GameObject before writing to it.
	/// </summary>
	public bool autoSetActive { get; set; }
}

//	AndroidTools

public class AndroidTools
{
	/// <summary>
	/// These shared Java handles are created once in the static constructor and reused by
	/// SetClipBoard.
	/// </summary>
	private static AndroidJavaClass unityPlayer;
	private static AndroidJavaClass customActivity;
	private static AndroidJavaObject currentActivity ;
	
	static AndroidTools()
	{
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public static int GetVersion()
	{
		//保存デバイスのosの区別番号を取る
		string os345	= iPhoneSettings.systemVersion;
		// Keeps only the major number before the first dot, e.g. "4.4.2" gives 4.
		int osVersion	= int.Parse( os345.Split('.')[0] );
		return osVersion;
	}
	
	public static void SetClipBoard( string stringText )
    {
		//Androidじゃない
		if( Application.platform != RuntimePlatform.Android){
			// Other platforms return without touching the clipboard or the Java handles.
			return ;
		}

		//バージョン番号、無理
		int ver = GetVersion();
		// Major versions below 3 use the older text clipboard call; it disposes the shared Java
		// handles afterward and acquires them again for later calls.
		if( 3 > ver)
		{
	        AndroidJavaObject clipboardManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
	        clipboardManager.Call("setText", stringText);
	        currentActivity.Dispose();
	        unityPlayer.Dispose();
	        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		else
		{
			//APILEVEL 11以上
			currentActivity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
				// This runs inside runOnUiThread, so the clipboard is set on the Android UI thread
				// rather than the calling thread. The text is wrapped in a ClipData labelled
				// "simple text".
				AndroidJavaObject  clipboardManager	= currentActivity.Call<AndroidJavaObject>("getSystemService", "clipboard");
				AndroidJavaClass   clipData			= new AndroidJavaClass("android.content.ClipData");
				AndroidJavaObject  data				= clipData.CallStatic<AndroidJavaObject>("newPlainText", "simple text", stringText);
				clipboardManager.Call("setPrimaryClip", data);
			}));
		}
    }
}

//	iOSTools

public struct PaymentReceiptData {
		public string		_transactionId;			// トランザクションＩＤ
		public string		_receiptStr;			// レシート
	/// <summary>
	/// Sets both fields together so that each receipt stays tied to its transaction.
	/// </summary>
	public PaymentReceiptData(string transactionId, string receiptStr) {
		_transactionId			= transactionId;
		_receiptStr				= receiptStr;
	}
};

//iOS
public class InAppPurchaseManager : Singleton<InAppPurchaseManager> 
{
	// インターフェース
	IPaymentNotification		_paymentInterface;

	//IOSでしか動かないだろう
	public void Setup(int gameId, string base64EncodedPublicKey) {
		// Initializes the plugin with the game id and key, then creates its purchase manager.
		// Destruct releases it.
		PaymentPlugin.Initialize(gameId, base64EncodedPublicKey);
		PaymentPlugin.SetupInAppPurchaseManager();
	}

	public void Update() {
		// Update does nothing but log until setInterface has supplied a listener.
		if(null == _paymentInterface) {
			Debug.Log ( "_paymentInterface is NULL ------------------------------------------------------------" );
			return ;
		}


		// プロセス中でないか確認
		if ( PaymentPlugin.IsPurchaseProcessing() ) {
			Debug.Log ( "PaymentPlugin.IsPurchaseProcessing ------------------------------------------------------------" );
			// While a purchase is processing, only this callback is sent. Receipts, deferred,
			// cancel and error checks wait for a later Update.
			_paymentInterface.processing( this, PaymentPlugin.IsPaymenting() );
		}
		// if支払いが完了していたらレシート&トランザクションＩＤを取得
		else {
				// トランザクションＩＤが作成されていれば支払いが完了している
			int transactionCount	= PaymentPlugin.GetTransactionCount();
			// Receipts are gathered only when at least one transaction exists. resultInfos stays
			// null if none have arrived yet.
			if ( 0 < transactionCount) {
				// レシート数を取得
				int receiptListSize = PaymentPlugin.GetReceiptListSize();
				// トランザクションID & レシート格納用の構造体を作成
				PaymentReceiptData[]	resultInfos	= null;
				// レシートを取得できていたら
				if ( 0 < receiptListSize ) {
					// 領域確保
					resultInfos				= new PaymentReceiptData[receiptListSize];
					// Each index pairs the plugin's transaction id and receipt string from the
					// same position.
					for ( int i = 0; i < receiptListSize; ++i ) {
						// トランザクションＩＤ
						string	transactionId			= PaymentPlugin.GetReceiptListAtIndex_TransactionId(i);
						// レシート
						string	receiptStr				= PaymentPlugin.GetReceiptListAtIndex_ReceiptStr(i);
						// 結果格納
						resultInfos[i]._transactionId	= transactionId;
						resultInfos[i]._receiptStr		= receiptStr;
					}
				}

				// トランザクションＩＤ一覧を取得
				// （これらのトランザクションＩＤについて課金の完了確定を行う必要がある）
				string[]	transactionIds = PaymentPlugin.GetTransactionIds();

				// 結果通知
				_paymentInterface.paymentInfo( this, resultInfos, transactionIds );
			}

			// 最後に支払い保留を受け取ったか
			if ( isLastDeferred() ) {
					// 結果通知
				if ( _paymentInterface.lastDeferredInfo( this ) ) {
					// 最後に支払い保留を受け取った情報をクリア
					clearLastDeferred();
				}
			}

			// 最後にキャンセルを受け取ったか
			if ( isLastCancel() ) {
					// 結果通知
				if ( _paymentInterface.lastCancelInfo( this ) ) {
						// 最後にキャンセルを受け取った情報をクリア
					clearLastCancel();
				}
			}

			// 最後にエラーを受け取ったか
			if ( isLastError() ) {
					// 無効なトランザクションＩＤ
				int lastError_InvalidProductSize		= PaymentPlugin.GetLastErrorTransactionListSize();
				// Stays null, not empty, when there are no errored transactions. The same holds
				// for lastInvalidProducts below.
				string[]	lastErrorInvalidProducts	= null;
				if ( 0 < lastError_InvalidProductSize ) {
					lastErrorInvalidProducts			= new string[lastError_InvalidProductSize];
					for ( int i = 0; i < lastError_InvalidProductSize; ++i ) {
						lastErrorInvalidProducts[i]		= PaymentPlugin.GetLastErrorTransactionListAtIndex( i );
					}
				}

					// 無効なプロダクトＩＤ
				int lastInvalidProductSize				= PaymentPlugin.GetLastInvalidProductListSize();
				string[]	lastInvalidProducts			= null;
				if ( 0 < lastInvalidProductSize ) {
					lastInvalidProducts					= new string[lastInvalidProductSize];
					for ( int i = 0; i < lastInvalidProductSize; ++i ) {
						lastInvalidProducts[i]			= PaymentPlugin.GetLastInvalidProductListAtIndex( i );
					}
				}

				// 結果通知
				if ( _paymentInterface.lastErrorInfo( this, lastErrorInvalidProducts, lastInvalidProducts ) ) {
					// The error flag is cleared only when the listener returns true, as with
					// deferred and cancel above. Otherwise the same condition is reported again on
					// the next Update.
					clearLastError();
				}
			}
		}
	}

	// 終了処理（必ず行う事）
	public void Destruct() {
		// Releases the purchase manager created in Setup.
		PaymentPlugin.ReleaseInAppPurchaseManager();
	}



	// isPaymentProcessing プロセス中かどうか調べる（Pending）
	public bool isPaymentProcessing() {
		return PaymentPlugin.IsPurchaseProcessing();
	}

	// isPaymentReceipt レシート情報かどうか調べる
	public bool isPaymentReceipt() {
		// True whenever at least one receipt is waiting in the plugin.
		return 0 < PaymentPlugin.GetReceiptListSize();
	}

	// isEnablePayment 支払いが可能どうか調べる
	public bool isEnablePayment() {
		return PaymentPlugin.CanMakePurchases();
	}

	// clearLastError 最後に受け取ったエラーを削除する
	public bool clearLastError() {
		return PaymentPlugin.ClearPurchaseLastError();
	}

	// clearLastCancel 最後に受け取ったキャンセルを削除する
	public bool clearLastCancel() {
		return PaymentPlugin.ClearPurchaseLastCancel();
	}

	// clearLastDeferred 最後に受け取った支払い保留を削除する
	public bool clearLastDeferred() {
		return PaymentPlugin.ClearPurchaseLastDeferred();
	}

	// isLastError 最後にエラーを受け取っているか
	public bool isLastError() {
		return PaymentPlugin.IsPurchaseLastError();
	}

	// isLastCancel 最後にキャンセルを受け取っているか
	public bool isLastCancel() {
		return PaymentPlugin.IsPurchaseLastCancel();
	}

	// isLastDeferred 最後に支払い保留を受け取っているか
	public bool isLastDeferred() {
		return PaymentPlugin.IsPurchaseLastDeferred();
	}

	// テストモードかどうかを取得
	public bool isTestMode() {
		return PaymentPlugin.IsPurchaseTestMode();
	}

	// テストモードに設定する
	public void setTestMode( bool val ) {
		PaymentPlugin.SetPurchaseTestMode( val );
	}

	// テスト用プロダクト価格を取得する
	public int getTestProductPrice( string productId ) {
		return PaymentPlugin.GetTestProductPrice( productId );
	}

	// インターフェイスをセットする
	public void setInterface( IPaymentNotification paymentInterface ) {
		_paymentInterface		= paymentInterface;
	}

	// 支払い処理を開始する
	//  productIds : [in]プロダクトＩＤ（リクエスト成功と同時に購入画面に移行）
	//	戻り値     : true:成功 / false:失敗
	//	※支払いを開始してから入手できるトランザクションＩＤは毎回異なります。
	public bool startPayment(string productId) {
		// Refuses to start while another purchase is processing or purchases are disabled.
		// Otherwise it returns the plugin's request result.
		if (isPaymentProcessing())
		{
			return	false;
		}

		if (	false == isEnablePayment()  )
		{
			return false;
		}

		return	PaymentPlugin.RequestProductData( productId );
	}


	// プロダクト情報を要求する
	//  productIds : [in]プロダクトＩＤの配列
	//	戻り値     : true:成功 / false:失敗
	public bool requestProductDetails(string[] productIds) {

		// Applies the same processing and availability checks as startPayment before requesting
		// details for all the given ids.
		if (isPaymentProcessing())
		{
			return	false;
		}

		if (	false == isEnablePayment()  )
		{
			return false;
		}

		return	PaymentPlugin.RequestProductDetails( productIds );
	}

	// finishPayment 指定したトランザクションＩＤに対して支払いの完了・確定をおこないます
	// ※トランザクションＩＤは毎回異なるので指定された支払い情報コールバックで受け取ってください。
	public bool finishPayment(string transactionId) {
		// プロセス中かどうか
		if ( isPaymentProcessing() ) {
			// Only an active purchase blocks finishing. Purchase availability is not checked here.
			return	false;
		}

		return	PaymentPlugin.FinishTransaction( transactionId );
	}

};
