/*
 * Builds the player's battle deck as a list of CharacterSetting entries when loaded, then serves
 * lookups by deck position. OnLoad reads the current quest's deck data or, for a free deck, its
 * list of ids, copies each monster's master data into a new CharacterSetting, assigns a deck index
 * and attaches the transaction before calling the base load. Get and ContainsDeck compare deck
 * indexes as strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Length casts the loader instance to this subclass, so the registered instance must be of this
/// type.
/// </summary>
public class LoadJsons_DeckCharacter : LoadJsons_CharacterSetting
{

}

public class LoadJsons_CharacterSetting:ILoadJsonUserDefault<CharacterSetting>
{
	[SerializeField]
	public List<CharacterSetting> entry_characters;

	public int lastDebugCharacterChangeDeckIndex = 6;


	private static readonly int SERVER_PARTNER_ORDER = 6;
	private static readonly int CLIENT_PARTNER_ORDER = 3;

	public override void OnLoad()
	{
		var ds = LocationEntityBase<Quest>.getInstance () != null ? LocationEntityBase<Quest>.getInstance ().questtelegram.QuestStartResultData.deckData : null;
		var fd =  LocationEntityBase<Quest>.getInstance () != null ? LocationEntityBase<Quest>.getInstance ().questtelegram.freeDeck : null;

		Debug.Log ("deckData {0}", ds == null ? "empty" : ds.Length.ToString () );
		Debug.Log ("freeDeck {0}", fd == null ? "empty" : fd.Length.ToString () );
		
		// Deck data is used only when no free deck exists; if neither branch runs,
		// entry_characters keeps its previous value.
		if (ds != null && fd == null) {
			entry_characters = new List<CharacterSetting>( ds.Length );
			for(int i = 0; i < ds.Length; i++)
			{
				var t = ds.ElementAt(i);
				var m = GetCharacter(t.inventoryId.ToString());
				// Server order 6 becomes client slot 3 and server orders 3 to 5 shift up by one,
				// so server orders 0,1,2,3,4,5,6 map to 0,1,2,4,5,6,3.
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
				// Setting transaction copies the server-calculated hp, attack and other stats over
				// the master values.
				m.transaction = t;
				
				Debug.Log(" entry_characters add {0}/{1}/ {2}", i,entry_characters.Count, m.name);
				entry_characters.Add(m);
			}
		} //フレンドダンジョンのときは、フリーデックだけをみる。旧フレンドダンジョンの、他フレンド対応時のメモリ削減対応もかねて
		else if (fd != null && fd.Length != 0)
		{
			entry_characters = new List<CharacterSetting>( fd.Length );
			for(int i = 0; i < fd.Length; i++)
			{
				var t = fd.ElementAt(i);
				var m = GetCharacter(t.ToString());
				// Free-deck entries are numbered 1, 2, 3 in list order, and a null transaction
				// sets hp_max and hp_now from hit_point.
				m.deckindex = (entry_characters.Count + 1) .ToString();
				m.transaction = null;
				
				Debug.Log(" entry_characters add {0}/{1}/ {2}/ {3}", t ,i ,entry_characters.Count, m.name);
				entry_characters.Add(m);
			}
		}
		
		
		base.OnLoad();
	}

	public CharacterSetting GetCharacter(string index)
	{
		MstMonster data = MonsterManager.getMonster(index);
		var obj = new CharacterSetting();
		MyRefretion.setFields(ref obj, data);

		return obj;
	}

	public bool ContainsDeck(int index ){
		bool r = false;

		// Compares against the decimal string form of index, the same form OnLoad writes.
		foreach ( var di in entry_characters.Select(c => c.deckindex) ){
			if(di.Equals(index.ToString()))
			{
				r = true;
			}
		}
		return r;		
	}

	/// <summary>
	/// 渡されたindexから、どのプレイヤー情報かをとりだして、１から返す。
	/// 内部では、エントリー上での、配列に変換して対応。
	/// </summary>
	/// <param name="index">Index.</param>
	public override CharacterSetting Get (string index )
	{
		// int.Parse throws on a non-numeric index; a number with no matching entry gives a warning
		// and null.
		if(ContainsDeck(int.Parse(index )))
		{
			CharacterSetting r = null;
			foreach (var p in entry_characters)
			{
				if(p.deckindex.Equals(index))
				{
					r = p;
					break;
				}
			}
			return r;
		}else{
			Debug.LogWarning("Missmatch index of Deck @{0}/ {1}", index, entry_characters.Count);
			return null;
		}
	}

	public static int Length
	{
		get{ return (ILoadJsonUserDefault<CharacterSetting>.GetInstance() as LoadJsons_DeckCharacter).entry_characters.Count ; }
	}

}


[System.Serializable]
public class BattleEnemyLevelRate
{
    public float level_rate_hp = 0.03f;
    public float level_rate_offence = 0.03f;
    public float level_rate_defence = 0.03f;
    public float level_rate_action_speed = 0.03f;
    public float level_rate_push_power = 0.03f;
    public float level_rate_dropcoin = 0.03f;

    /// <summary>
    /// The static getters read the rates from the develop settings instance, not from this object's
    /// defaults.
    /// </summary>
    static public float get_level_rate_hp { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_hp; } }
    static public float get_level_rate_offence { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_offence; } }
    static public float get_level_rate_defence { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_defence; } }
    static public float get_level_rate_action_speed { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_action_speed; } }
    static public float get_level_rate_push_power { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_push_power; } }
    static public float get_level_rate_dropcoin { get { return DevelopPlayerSettings.instance.battleEnemyLevelRate.level_rate_dropcoin; } }
}
