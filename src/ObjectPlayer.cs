/*
 * Static helpers for player objects with two stores on the Quest instance. A cached array holds
 * either the alive players or a snapshot of the full list, whichever fills it first. A list holds
 * every spawned player and can keep destroyed entries until TrimAllPlayerList. Active-player
 * queries ask Quest afresh on each call, and IsSurvivalOfRearGuard and IsAllDead combine the
 * spawned list with deck data for players not yet created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ObjectPlayer : ObjectCharacterBase
{
	static GameObject[] m_characters
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? null : LocationEntityBase<Quest>.getInstance().m_players; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_players = value; }
	}
	
	static List<GameObject> m_all_player_list
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? new List<GameObject>() : LocationEntityBase<Quest>.getInstance().m_all_player_list; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_all_player_list = value; }
	}

	public static void AddPlayerList( GameObject go )
	{
		if( !m_all_player_list.Contains( go ) )
		m_all_player_list.Add( go );
	}

	public static List<GameObject> GetAllPlayerList()
	{
		return m_all_player_list;
	}

	// 参加済キャラクターの枠管理表示
	public static void TrimAllPlayerList()
	{
		// Walks backwards so RemoveAt doesn't shift entries not yet visited; == null also catches
		// destroyed Unity objects.
		for( int i = m_all_player_list.Count - 1; i >= 0; i-- )
		{
			if( m_all_player_list[ i ] == null )
			{
				m_all_player_list.RemoveAt( i );
			}
		}
	}
	
	public static void ResetAllPlayerList()
	{
		m_all_player_list.Clear();
	}


	public static GameObject[] GetCharacters()
	{
		return GetActiveCharacters();
	}

	public static GameObject[] GetActiveCharacters()
	{
		if( (LocationEntityBase<Quest>.getInstance()) != null ) return LocationEntityBase<Quest>.getInstance().getActiveCharacters().ToArray();
		return null;
	}

	public static GameObject[] GetWaveProductionCharacters()
	{
		List<GameObject> list = new List<GameObject>();
		// The target player goes first and active characters are appended only if not already
		// present.
		list.Add( FieldInterface.TargetPlayer );

		foreach( GameObject chr in LocationEntityBase<Quest>.getInstance().getActiveCharacters() )
		{
			if( list.Contains( chr ) )
			{

			}else{
				list.Add( chr );
			}
		}
		return list.ToArray();
	}

	public static GameObject[] GetAliveCharacters()
	{
		if( m_characters == null )
		{
			// This and GetFirstCharacter fill the same cache, so whichever runs first decides its
			// contents until ResetCharacters.
			m_characters = GetAliveCharacters( Define._tag_players );
		}
		return m_characters;
	}

	public static GameObject GetFirstCharacter()
	{
		if( m_characters == null )
		{
			m_characters = GetAllPlayerList().ToArray();
		}

		// Falls back to the first entry when no player has group 1.
		GameObject go = m_characters[ 0 ];
		for( int i = 0; i < m_characters.Length; i++ )
		{
			if( ObjectCharacterTemp.GetTemp<CharacterCore>(m_characters[ i ]).character_setting.group_num == 1 )
			{
				go = m_characters[ i ];
				break;
			}
		}
		return go;
	}

	public static void ResetCharacters()
	{
		m_characters = null;
	}

	public static bool IsMatchType( GameObject go )
	{
		return go != null && go.tag == Define._tag_players;
	}

	public static bool IsSurvivalOfRearGuard( out int index, string own_name )
	{
		bool is_rear_survival = false;
		int matrix = int.Parse( own_name );
		int max_num = BattleDefine.matrix_member_num;
		// Names are numeric slots; with 4 per row, 2 maps to 6, 6 maps to 2, and 4 gives exactly
		// 1, not above it, so it maps to 8.
		index = matrix + ( (((float)matrix / (float)max_num ) > 1f ) ? max_num * -1 : max_num );
		GameObject target = null;

		foreach( GameObject go in GetAllPlayerList() )
		{
			if( go.name.Equals( index.ToString() ) )
			{
				target = go;
				break;
			}
		}
		if( target != null )
		{
			if( ObjectCharacterTemp.GetTemp<GaugeController>(target).isAlive() )
			{
				is_rear_survival = true;
			}else{
				Debug.Log("is dead name {0}:{1}", target.name, is_rear_survival );
			}
		}else{
			// A partner not yet spawned counts as surviving if the deck contains that slot.
			if( ( ILoadJsonUserDefault<CharacterSetting>.GetInstance() as LoadJsons_DeckCharacter ).ContainsDeck( index ) )
			{
				is_rear_survival = true;
			}
		}
		return is_rear_survival;
	}

	public static bool IsAllDead()
	{
		int max_num = ( ILoadJsonUserDefault<CharacterSetting>.GetInstance() as LoadJsons_DeckCharacter ).entry_characters.Count;
		// Fewer spawned players than deck entries means some are still to come, so not all are
		// dead.
		if( max_num > GetAllPlayerList().Count )
		{
			// まだ生成されてないので
			return false;
		}

		foreach( GameObject go in GetAllPlayerList() )
		{
			if( ObjectCharacterTemp.GetTemp<GaugeController>(go).isAlive() )
			{
				return false;
			}
            // Any alive player, or any tagged dead, makes the result false.
            if (go.tag.Equals(Define._tag_dead))
            {
                return false;
            }
		}
		return true;
	}

	public static List<GameObject> GetAliveBackPlayerList()
	{
		List<GameObject> lst = new List<GameObject>();
		foreach( GameObject go in GetAllPlayerList() )
		{
			// Only alive players whose objects are inactive are collected.
			if( ObjectCharacterTemp.GetTemp<GaugeController>(go).isAlive() && !go.activeSelf )
			{
				lst.Add( go );
			}
		}
		return lst;
	}

	// Gaugeの表示非表示を制御する
	public static void ChangeGaugeActive( bool is_active, bool is_abnormal_controll = true )
	{
		if( GetActiveCharacters() == null ) return;

		foreach( GameObject g in GetActiveCharacters() )
		{
			if( g == null ) continue;
			CharacterCore temp = ObjectCharacterTemp.GetTemp<CharacterCore>(g);
			if( temp == null ) continue;
			temp.ChangeEffectHideStatus( is_active, is_abnormal_controll );
			temp.ChangeGaugeHideStatus(is_active);
		}
	}

	/// <summary>
	/// Plain static field, not stored on Quest, so ResetCharacters leaves it unchanged.
	/// </summary>
	static bool is_disp_name = false;
	public static void ChangeDispNameMode( bool is_disp )
	{
		is_disp_name = is_disp;
	}
	
	public static bool GetDispNameMode()
	{
		return is_disp_name;
	}}
