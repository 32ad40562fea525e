/*
 * Defines the runtime character and enemy records used in battle, plus their treasure data.
 * CharacterSetting extends master monster data with current hp, deck index and level; setting
 * enemylevel runs ChangeParameter, which snapshots the current stats and scales them for the
 * level, while setting transaction fills hp, and when present other stats, from server values.
 * EnemySetting.Clone copies a master enemy, resets hp, applies a level and picks the first
 * treasure rate and effect. TreasureDroprate parses its item list lazily and tests it against a
 * caller-supplied roll, and TreasureBox counts collected boxes by grade.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class CharacterSetting : MstMonster
{
    //=======================================
	[SerializeField]
	public ChangeParameter changeFromParametered ;
	
	/// <summary>
	/// Receives the object Execute returns, which carries the level-scaled values, while
	/// changeFromParametered gets the stats as they were before scaling.
	/// </summary>
	[SerializeField]
	ChangeParameter changeToParametered;

	/// <summary>
	/// Deck position as a decimal string; the deck loaders compare it by string equality.
	/// </summary>
	public string deckindex;
    //=====Utility=============================================

    public Utility.CryptInt mCryptHpMax { get; set; }

    public Utility.CryptInt mCryptHpNow { get; set; }

    public Utility.CryptInt mCryptCritical { get; set; }

    //=========================================

	public int hp_max;
	public int hp_now;
	public float atk_cooltime;

	public bool isEnabled;
	public int st_critical;

	public string attack_rate;

	public int group_num;
	public int charge_sp;

	
	/// <summary>
	/// The 攻撃力計算の速度補正
	/// </summary>
	public double action_speed;

	
	/// <summary>
	/// The 攻撃力計算の威力補正
	/// </summary>
	public double push_power;
	
	/// <summary>
	/// ストーム時のダメージ増加率
	/// </summary>
	public float storm_damage_up;

	/// <summary>
	/// 索敵距離
	/// </summary>
	public float search_radius;
	
	/// <summary>
	/// 移動速度
	/// </summary>
	public float move_speed;
	
	/// <summary>
	/// ターゲットオン時の攻撃時のカメラの動かし方（ズームインなど），none またはnull=カメラを動かさない
	/// </summary>
	public string camera_attack;
	
	/// <summary>
	/// 宝箱出現率一覧
	/// </summary>
	public TreasureDroprate[] treasure_droprates;
	
	/// <summary>
	/// 宝箱エフェクト一覧
	/// </summary>
	public TreasureFx[] treasure_fxs;

	
	/// <summary>
	/// 宝箱出現率
	/// </summary>
	public TreasureDroprate treasure_droprate;
	/// <summary>
	/// 宝箱エフェクト
	/// </summary>
	public TreasureFx treasure_fx;

	/// <summary>
	/// 抽選結果
	/// </summary>
	public TreasureDropChoice treasure_dropchoice;

	/// <summary>
	/// 通貨ドロップ数
	/// </summary>
	public int dropcoin;


	/// <summary>
	/// 参照先チャデ/モデルの名前
	/// </summary>
	public string model;
	

	public int st_offence_effect;
	public int st_defence_effect;

	/// <summary>
	/// ボスフラグ
	/// </summary>
	public bool is_boss;
	/// <summary>
	/// 発狂エフェクト
	/// </summary>
	public bool is_rand;

	/// <summary>
	///敵の発狂閾値
	/// </summary>
	public string  step_the_trigger_id;
	
	/// <summary>
	/// 敵の発狂後の状態
	/// </summary>
	public string  step_in_loop_man;
	
	/// <summary>
	/// 発狂後の能力補正
	/// </summary>
	public EnemyProperty[] enemy_properties;
	
	/// <summary>
	/// チャージ攻撃セット
	/// </summary>
	public EnemyChargeSet[] enemy_charge_sets;
	
	/// <summary>
	/// RANGE:プレイヤーに跳躍で接近する HOMING:通常移動で接近する です。この値が無い場合、通常移動で接近します
	/// </summary>
	public string player_homing_type;
	
	/// <summary>
	/// ATTACK_TYPEのITEM値が0の場合時にweapon_attak_typeの値が使用されます。
	/// </summary>
	public string weapon_atk_type;
	
	
	//NC5：1.0 1人の敵キャラ・モンスターが通常攻撃を行う回数. アタックモーションを繰り返す回数
	public int attack_count;


	/// <summary>
	/// Each set rescales from the current stats, not from master data: setting level 3 twice
	/// applies the growth twice, because Execute snapshots whatever hp_max, attack and the rest
	/// hold at that moment.
	/// </summary>
	public int enemylevel {
		get{ 
			return _enemylevel; 
		}
		set	{ 	
			_enemylevel = value; 
			// With level 1 the factor (level - 1) is zero, so stats stay as they are. Example:
			// hp_max 120, level 3, rate 0.03 gives 120 + ceil(120 * 2 * 0.03) = 120 + ceil(7.2) =
			// 128.
			changeToParametered = new ChangeParameter ().Execute (this);
		}
	}

	[SerializeField]
	private int _enemylevel ;
	
	[SerializeField]
	private int _enemyPersonalLevel;

	/// <summary>
	/// 敵キャラクターのレベルを設定する
	/// </summary>
	/// <value>The level of the enemy personal.</value>
	public int enemyPersonalLevel{
        
		get{ return _enemyPersonalLevel; }
		// Also forwards the value to enemylevel, so it triggers the same rescaling.
		set{ 
			_enemyPersonalLevel = value;
			this.enemylevel = value;
		}
	}
	
	[SerializeField]
	private TrnMonster _transaction ;
	
	public TrnMonster transaction {
		get{ return _transaction; }
		set	{ 	
			// A null transaction resets only hp to hit_point; a real one overwrites hp, attack,
			// defence and the other listed stats with the server-calculated values, without
			// rerunning the level scaling.
			_transaction = value;
			if(value == null)
			{
				setTrnMonster();
			}else{
				setTrnMonster(value);
			}
		}
	}
	
	void setTrnMonster()
	{
		this.hp_max = this.hit_point;
		this.hp_now = this.hit_point;
	}

	void setTrnMonster(TrnMonster p){
		
		this.hp_max = p.calc_hitPoint;
		this.hp_now = p.calc_hitPoint;
		
		this.attack = p.calc_attack;
		this.defence = p.calc_defence;
		this.attribute = p.attribute;
		this.critical_rate  = p.criticalRate;
		this.back_cure  = p.backCure;
		this.cool_time = p.coolTime;
		this.attack_range_rate = p.attackRangeRate;
		this.moving_force = p.movingForce;

		
	}
	public string skill_style{
		get{ return this.skill_id; }
	}
	
	public float toattack_radius{
		get{ return DevelopPlayerSettings.instance.tapMoveSetting.toattack_radius; }
	}

    /// <summary>
    /// 攻撃力計算の速度補正
    /// </summary>
	public float getActionSpeed {
		get {
			// Zero counts as unset and falls back to 10.
			return action_speed == 0 ? 10f : (float)action_speed;
		}
	}

    public float getAttackRangeRate
    {
        get
        {
            // Zero counts as unset and falls back to 1.
            return attack_range_rate == 0 ? 1f : attack_range_rate;
        }
    }

	public float getPushPower
	{
		get {
			// Returns strike_force, not the push_power field that level scaling updates.
			return strike_force;
		}
	}
    /// <summary>
    /// 参照して初期化します
    /// </summary>
    public void init()
    {
        // Resets each crypt stat to zero; mCryptAttack and mCryptDefence come from the base type.
        this.mCryptHpMax = new Utility.CryptInt(0);
        this.mCryptHpNow = new Utility.CryptInt(0);
        this.mCryptAttack = new Utility.CryptInt(0);
        this.mCryptDefence = new Utility.CryptInt(0);
        this.mCryptCritical = new Utility.CryptInt(0);
    }

	[System.Serializable]
	public class ChangeParameter
	{

		public int hp_max;
		public int attack;
		public int defence;
		public double action_speed;
		public double push_power;
		public int dropcoin;
		
		/// <summary>
		/// Stores a fresh snapshot of the caller's stats as changeFromParametered, computes base +
		/// ceil(base * (level - 1) * rate) for each into this object's fields, then writes them
		/// back onto the character.
		/// </summary>
		public ChangeParameter Execute(CharacterSetting from )
		{
			var b = from;
			var _res = new ChangeParameter ();
			_res.hp_max = from.hp_max;
			_res.attack = from.attack ;
			_res.defence  = from.defence ;
			_res.action_speed  = from.action_speed ;
			_res.push_power  = from.push_power ;
			_res.dropcoin  = from.dropcoin ;

			
			b.changeFromParametered = _res;
			
			hp_max = from.changeFromParametered.hp_max + Mathf.CeilToInt(from.changeFromParametered.hp_max * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_hp);
			
			attack = from.changeFromParametered.attack	+ Mathf.CeilToInt(from.changeFromParametered.attack * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_offence);
			defence = from.changeFromParametered.defence	+ Mathf.CeilToInt(from.changeFromParametered.defence * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_defence);
			
			// action_speed and push_power are doubles cast to float for the product, so the added
			// amount is a whole number even though the fields keep fractions.
			action_speed = from.changeFromParametered.action_speed	+ Mathf.CeilToInt((float)from.changeFromParametered.action_speed * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_action_speed);
			push_power = from.changeFromParametered.push_power+ Mathf.CeilToInt((float)from.changeFromParametered.push_power * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_push_power	);
			
			dropcoin = from.changeFromParametered.dropcoin + Mathf.CeilToInt(from.changeFromParametered.dropcoin * (from.enemylevel-1) * BattleEnemyLevelRate.get_level_rate_dropcoin);
			
            //メインの能力値更新
            from.hp_max = hp_max;
            from.attack = attack;
            from.defence = defence;
			from.action_speed  = action_speed ;
			from.push_power  = push_power ;

            // Raising the level refills current hp to the new maximum.
            from.hp_now = hp_max;

			from.dropcoin  = dropcoin ;
			return this;
		}
	}
}

public class CharacterSettingNpc : EnemySetting
{
}
/// <summary>
/// Mirrors the player deck loader for NPC entries but reads only deck data, with no free-deck
/// branch and no overridden Get.
/// </summary>
public class LoadJsons_DeckCharacterNpc:ILoadJsonUserDefault<CharacterSettingNpc>
{

	[SerializeField]
	public List<CharacterSettingNpc> entry_characters;

	public int lastDebugCharacterChangeDeckIndex = 6;
	
	
	protected static readonly int SERVER_PARTNER_ORDER = 6;
	protected static readonly int CLIENT_PARTNER_ORDER = 3;

	public override void OnLoad()
	{
		
		var ds = LocationEntityBase<Quest>.getInstance () != null ? LocationEntityBase<Quest>.getInstance ().questtelegram.QuestStartResultData.deckData : null;
		Debug.Log ("deckData {0}", ds == null ? "empty" : ds.Length.ToString () );
		
		// Without deck data, entry_characters keeps its previous value.
		if (ds != null) {
			entry_characters = new List<CharacterSettingNpc>( ds.Length );
			for(int i = 0; i < ds.Length; i++)
			{
				var t = ds.ElementAt(i);
				var m = GetCharacter(t.inventoryId.ToString());
				// Same remap as the player deck: server order 6 becomes slot 3 and orders 3 to 5
				// move up by one.
				var deckindex = t.order;
				
				//サーバーと、クライアントで、パートナーのデッキポジションの考え方が違うので、ここで変更する
				if (deckindex.Equals(SERVER_PARTNER_ORDER))
				{
					deckindex = CLIENT_PARTNER_ORDER;
				}
				else if (deckindex >= CLIENT_PARTNER_ORDER)
				{
					deckindex = deckindex + 1;
				}
				
				m.deckindex = deckindex.ToString();
				m.transaction = t;
				
				Debug.Log(" entry_characters add {0}/{1}/ {2}", i,entry_characters.Count, m.name);
				entry_characters.Add(m);
			}
		}
		
		
		base.OnLoad();
	}

	
	public CharacterSettingNpc GetCharacter(string index)
	{
		MstMonster data = MonsterManager.getMonster(index);
		var obj = new CharacterSettingNpc();
		MyRefretion.setFields(ref obj, data);
		
		return obj;
	}

	public bool ContainsDeck(int index ){
		bool r = false;
		
		foreach ( var di in entry_characters.Select(c => c.deckindex) ){
			if(di.Equals(index.ToString()))
			{
				r = true;
			}
		}
		return r;		
	}

	public static int Length
	{
		get{ return (ILoadJsonUserDefault<CharacterSettingNpc>.GetInstance() as LoadJsons_DeckCharacterNpc).entry_characters.Count ; }
	}
}
public class LoadJsons_EnemySetting : ILoadJsonUserDefault<EnemySetting>
{
    /// <summary>
    /// Checks and reads the index in the MstEnemy table, not in this loader's own data, and logs an
    /// error and returns null when the key is missing.
    /// </summary>
    public override EnemySetting Get(string index)
    {
        if(!ILoadJsonUserDefault<MstEnemy>.GetInstance().GetAll().ContainsKey(index))
        {
            Debug.LogError("Null EnemySetting index  ...{0}", index );
            return null;
        }
        return ILoadJsonUserDefault<MstEnemy>.GetInstance().Get(index);
    }
}

[System.Serializable]
public class EnemySetting : CharacterSetting
{
    public int critical;

    private int quest_level{ 
		get{ 
			// Falls back to level 1 when no quest instance exists.
			return LocationEntityBase<Quest>.getInstance() != null ? LocationEntityBase<Quest>.getInstance ().quest_level : 1; 
		}
	}

    /// <summary>
    /// Shallow copy: arrays such as treasure_droprates and enemy_properties are shared with the
    /// source, while hp, level and treasure choice are set on the copy.
    /// </summary>
    public EnemySetting Clone(int level)
    {
		if (LocationEntityBase<Quest>.getInstance() == null) {
			Debug.LogWarning ("Missing quest.instance!   ... at quest_level");
		}
		
		var r = (EnemySetting)this.MemberwiseClone ();
		r.inventoryId = this.inventory_id;

		// hp is reset to hit_point first so the level scaling below starts from master hp; attack
		// and the other stats start from this object's current values.
		r.hp_max = r.hit_point;
		r.hp_now = r.hit_point;

		// A level above 1 is treated as a personal level; 1 or less takes the quest level instead,
		// so Clone(0) in a level-5 quest scales as level 5.
		if (level > 1) {
			r.enemyPersonalLevel = level;
		} else {
			r.enemylevel = quest_level;
		}
      
		
		// Only the first entry of each array is used; when the enemy has none, the entry
		// registered under "common" supplies it.
		r.treasure_droprate = (r.treasure_droprates) != null
			? r.treasure_droprates [0]
			: ILoadJsonUserDefault<EnemySetting>.GetInstance ().Get ("common").treasure_droprates [0];
		r.treasure_fx = (r.treasure_fxs) != null
			? r.treasure_fxs [0]
			:ILoadJsonUserDefault<EnemySetting>.GetInstance ().Get ("common").treasure_fxs [0];

 		
		// The constructor rolls its random numbers immediately, so each clone gets its own draw.
		r.treasure_dropchoice = new TreasureDropChoice ();
		return r;
    }
}

public class EnemyProperty : ISetting
{
	public string type { get; set; }

	public float value01 { get; set; }

	public float value02 { get; set; }

	public string value_handling { get; set;}

	public string aura_type_list { get; set;}

	
	public float aura_dmg { get; set; }
	
	public float aura_atk { get; set; }
		
	public float aura_def { get; set; }
		
	public float aura_spd { get; set; }
}

public class EnemyChargeSet : ISetting
{
	public float set_time { get; set; }
	public string set_attack_types { get; set; }
	public string set_attack_rates { get; set; }

}




public class TreasureDroprate : ISetting
{
	public int gold;
	public int silver;
	public int bronze;
	public int coin;

	/// <summary>
	/// Comma-separated name:rate pairs, such as "potion: 30, gem:5", parsed by SetDropTtem into
	/// dropitem.
	/// </summary>
	public string items;

	public List<DropItem> dropitem;

	[System.Serializable]
	public class DropItem
	{
		public string name;
		public int rate;
		
		public DropItem(string n, int r )
		{
			this.name = n;
			this.rate = r;
		}
		
		/// <summary>
		/// Spawns the item's prefab under the given transform's parent at that transform's world
		/// position, tagged as a gimmick.
		/// </summary>
		public void Drop( Transform transform )
		{
			
			Transform trans = transform.parent;
			
			UriElement element = new UriElement ();

			element.decorat = "VALVORIAEnemy";
			element.position = transform.position;
			element.Tag = Define._tag_gimmick;
			element.inventoryId = this.name;
			LoadPrefabs.CustomLoadPrefab( trans, element );
		}
	}


	/// <summary>
	/// Always replaces dropitem, leaving it empty for null or empty items; an entry without a colon
	/// or with a non-numeric rate throws.
	/// </summary>
	public void SetDropTtem()
	{
		dropitem = new List<DropItem>();
		if (!string.IsNullOrEmpty (items)) {
			items = items.Trim();
			Debug.Log ("TreasureDroprate : {0}", items.Split(new char[]{','}).Length);
			foreach (var t in items.Split(new char[]{','})) {
				var p = t.Split(new char[]{':'});
				Debug.Log("set : {0}, {1}, {2}", p[0].Trim(), p[1], int.Parse(p[1]));
				dropitem.Add (new DropItem(p[0].Trim(), int.Parse(p[1].Trim())));
			}
		}
	}
	/// <summary>
	/// アイテムがドロップかチェック
	/// </summary>
	/// <returns>ドロップするアイテム、ハズレの時はnull</returns>
	public DropItem isDropItem(int rand, bool isDropUp)
	{
		// Parsed on first use only; a later change to items is not reread.
		if (dropitem == null) 
		{
			SetDropTtem();
		}
 		// With isDropUp the boosted rate is used for this check only; the stored rate is kept.

		foreach (var d in dropitem) {
			// Returns the first item in list order whose rate exceeds rand: with rates 30 then 50,
			// rand 40 skips the first and returns the second, while rand 20 returns the first. The
			// int cast truncates the boosted rate.
			int rate = isDropUp
				? (int)(d.rate * LoadJsons_MathStatussetting.GetCommonMathStatus().item_drop_up_rate)
				: d.rate;
			// Strict comparison: a rate equal to rand does not drop.
			if(rate > rand){
				return d;
			}
		}
		return null;
	}
}

public class TreasureFx : ISetting
{
	public string gold{ get; set; }
	public string silver{ get; set; }
	public string bronze{ get; set; }
	public string coin{ get; set; }
	
	public string setting_name_gold{ get; set; }
	public string setting_name_silver{ get; set; }
	public string setting_name_bronze{ get; set; }
	public string setting_name_coin{ get; set; }
}


[System.Serializable]
public class TreasureBox : ISetting
{
	/// <summary>
	/// none has no counter, so Add ignores it.
	/// </summary>
	public enum Grade{
		gold,
		silver,
		bronze,
		none
	}

	[System.Xml.Serialization.XmlIgnoreAttribute]
	public Utility.CryptInt gold = new Utility.CryptInt (0);

	[System.Xml.Serialization.XmlIgnoreAttribute]
	public Utility.CryptInt silver = new Utility.CryptInt (0);

	[System.Xml.Serialization.XmlIgnoreAttribute]
	public Utility.CryptInt bronze = new Utility.CryptInt (0);
	

	public void Add(Grade grade ) {
		switch (grade) {

		case Grade.gold:	
			gold.Param += 1;		
			break;
		case Grade.silver:	
			silver.Param += 1;		
			break;
		case Grade.bronze:	
			bronze.Param += 1;		
			break;
		}
	}

	public int Total{ get{ return gold.Param + silver.Param + bronze.Param; } }
}

[System.Serializable]
public class TreasureDropChoice
{
	public int gold;
	public int silver;
	public int bronze;
	public int item;

	/// <summary>
	/// Rolls on construction, so a new instance already holds values; Choice can be called again to
	/// reroll all four.
	/// </summary>
	public TreasureDropChoice()
	{
		Choice ();
	}

	public void Choice()
	{
		// Unity's integer Random.Range excludes the upper bound, so each roll is 0 to 9998.
		System.Func<int> choicer = () => UnityEngine.Random.Range(0, 9999);

		gold = choicer ();

		silver = choicer ();

		bronze = choicer ();
		
		item = choicer ();
	}

}
