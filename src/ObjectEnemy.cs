/*
 * Static helpers for enemy-tagged objects, keeping their cached arrays on the current Quest
 * instance so every caller shares one array until ResetCharacters clears it. GetCharacters and
 * GetAllCharactersExceptGimmick fill their caches lazily on first use. The other methods walk the
 * cached set to find bosses or the nearest group, scatter enemies over the floor, toggle gauges,
 * or hide sibling enemies. With no Quest instance the cached properties read null and writes are
 * dropped, so nothing stays cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ObjectEnemy : ObjectCharacterBase
{
	static float FLOOR_CHECK_LENGTH = 2f; // 床検出時チェックレイサイズ（上下の長さ）
	/// <summary>
	/// Ray origin is 1 unit above the world origin and the ray travels 2, so it covers heights from
	/// 1 down to -1.
	/// </summary>
	static float FLOOR_CHECK_HEIGHT = FLOOR_CHECK_LENGTH - 1f;
	static float RANGE_DIVISION = 5f; // 配置したい広範囲を何等分にするか
	static float RANGE_MINIMUM = 3f; // 床検出時間隔の最低基準
	static int PLACEMENT_MAX = 20; // エネミー再配置の試行回数
	static float CHARA_RADIUS = 0.8f; // 他キャラクターとの距離（半径）
	/// <summary>
	/// Minimum spacing between placed enemies is two radii, 1.6.
	/// </summary>
	static float CHARA_BETWEEN_LENGTH = CHARA_RADIUS*2f;
	static float CHARA_CHECK_LENGTH = 10f; // 他キャラクター検出時チェックレイの長さ（上下の長さ）
	/// <summary>
	/// Sweep starts 9 above the candidate and runs 10, so it reaches 1 below the candidate's
	/// height.
	/// </summary>
	static float CHARA_CHECK_HEIGHT = CHARA_CHECK_LENGTH - 1f;

	/// <summary>
	/// Setter is ignored when no Quest instance exists, so the lazy fill below then runs again on
	/// every call.
	/// </summary>
	static GameObject[] m_characters_outofgimmick
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? null : LocationEntityBase<Quest>.getInstance().m_enemys_outofgimmick; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_enemys_outofgimmick = value; }
	}
	static GameObject[] m_characters
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? null : LocationEntityBase<Quest>.getInstance().m_enemys; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_enemys = value; }
	}

	public static GameObject[] GetCharacters()
	{
		if( m_characters == null )
		{
			m_characters = GetCharacters(Define._tag_enemys);
		}
		return m_characters;
	}

	public static GameObject[] GetAllCharacters()
	{
		// Not cached: m_characters holds the living enemies that GetCharacters returns.
		return GetAllCharacters(Define._tag_enemys);
	}

	public static GameObject[] GetAllCharactersExceptGimmick()
	{
		if( m_characters_outofgimmick == null )
		{
			GameObject[] characters = GetAllCharacters(Define._tag_enemys);
			
			if( characters != null )
			{
				// Drops destroyed entries and any object whose name contains the gimmick prefix;
				// if the search returned null the cache stays null and null is returned.
				m_characters_outofgimmick = characters.Where ( c => c != null && !c.name.Contains( BattleDefine._gimmick_name_head )).ToArray();
			}
		}
		return m_characters_outofgimmick;
	}

	/// <summary>
	/// Both caches are cleared together so the next reads search the scene again.
	/// </summary>
	public static void ResetCharacters()
	{
		m_characters = null;
		m_characters_outofgimmick = null;
	}

	public static bool IsMatchType( GameObject go )
	{
		return go != null && go.tag == Define._tag_enemys;
	}

	public static GameObject[] GetBossCharacters()
	{
		List<GameObject> list = new List<GameObject>();

		foreach (GameObject obj in GetCharacters ())
		{
			if( ObjectCharacterTemp.GetTemp<CharacterCore> (obj).character_setting.is_boss )
			{
				list.Add(obj);
			}
		}
		// An empty result is returned as null rather than an empty array.
		return list.Count <= 0 ? null : list.ToArray();
	}

	public static int GetNearEnemyGroupNum(GameObject inGameObject)
	{
		float dis = 999999f; // そんなに遠い距離ないでしょｗ
		GameObject target = null;
		foreach( GameObject chara in ObjectEnemy.GetCharacters() )
		{
			float distance = (chara.transform.position-inGameObject.transform.position).magnitude;
			// The target == null test makes the first enemy always taken, whatever the starting
			// distance.
			if( target == null || distance < dis )
			{
				dis = distance;
				target = chara;
			}
		}
		return ObjectCharacterTemp.GetTemp<CharacterCore>( target ).character_setting.group_num;
	}

	/// プレイヤー毎に配置最適場所を検出、移動する
	public static void CallRandomPosition()
	{
		if( GetCharacters() == null ) return;

		// どこかの床の上であることを前提とする
		Ray ray = new Ray();
		RaycastHit hit;
		int layer = 1 << Define._layer_Map;
		// The floor under the world origin defines the placement area: its centre is the base
		// point and its x/z scale times 5 is the half-width, e.g. scale 2 gives offsets in ±10.
		ray = new Ray( Vector3.up * FLOOR_CHECK_HEIGHT, Vector3.down );

		Vector3 point = Vector3.zero;
		float range_x = 0f;
		float range_z = 0f;
		
		// With no floor hit, the point and ranges stay zero, so every candidate is the origin and
		// only the first placement can pass the spacing check.
		if( UnityEngine.Physics.Raycast( ray, out hit, FLOOR_CHECK_LENGTH, layer ) )
		{
			point = hit.collider.gameObject.transform.position;
			range_x = hit.collider.gameObject.transform.localScale.x*RANGE_DIVISION;
			range_z = hit.collider.gameObject.transform.localScale.z*RANGE_DIVISION;
		}

		List<Vector3> placed_list = new List<Vector3>();

		// Layer3D is added so the sphere can strike other objects first; placement is accepted
		// only when the first hit is the Map layer.
		layer = 1 << Define._layer_Layer3D | 1 << Define._layer_Map;

		System.Func<float> getRangeX = () => UnityEngine.Random.Range( -range_x, range_x );
		System.Func<float> getRangeZ = () => UnityEngine.Random.Range( -range_z, range_z );

		// 全キャラクター分ループ
		foreach( GameObject chara in ObjectEnemy.GetCharacters() )
		{
			if( !ObjectCharacterTemp.GetTemp<CharacterCore>(chara).character_setting.is_rand ) continue; // ランダム対象除外設定のオブジェクトは無視

			// The condition max <= PLACEMENT_MAX gives 21 tries; if all fail the enemy keeps its
			// current position.
			for( int max = 0; max <= PLACEMENT_MAX; max++ ) // 試行回数以内で成功するまでループ
			{
				Vector3 check_point = point + new Vector3( getRangeX(), 0f, getRangeZ() );
				bool is_continue = false;

				// 既に配置済のリストからの距離チェック
				foreach( Vector3 p in placed_list )
				{
					// Spacing is checked only against positions placed during this call.
					if( Vector3.Magnitude( check_point-p ) < CHARA_BETWEEN_LENGTH )
					{
						is_continue = true;
						break;
					}
				}
				if( is_continue ) continue;

				ray = new Ray( check_point + Vector3.up * CHARA_CHECK_HEIGHT, Vector3.down );

				// サドンデス床下検出チェック	
				if( UnityEngine.Physics.SphereCast( ray, CHARA_RADIUS, out hit, CHARA_CHECK_LENGTH, layer ) )
				{
					if( hit.collider.gameObject.layer.Equals( Define._layer_Map ) ) // 最終的に地面・床の上であることをチェック
					{
						chara.transform.position = check_point;
						placed_list.Add( check_point );
						break;
					}
				}
			}
		}

	}

	// Gaugeの表示非表示を制御する
	public static void ChangeGaugeActive( bool is_active )
	{
		// Effects are always hidden with the second flag true here, unlike the player version,
		// which takes it as a parameter.
		if( GetCharacters() == null ) return;

		foreach( GameObject g in GetCharacters() )
		{
			if( g == null ) continue;
			CharacterCore temp = ObjectCharacterTemp.GetTemp<CharacterCore>(g);
			if( temp == null ) continue;
			temp.ChangeEffectHideStatus(is_active, true);
			temp.ChangeGaugeHideStatus(is_active);
		}
	}


	// 敵が一定数生成したタイミングで、リソースを寄せるため、他を非表示とする
	public static void ChangeActiveStateInsideEnemyBox( GameObject caller )
	{
		// Hides every other CharacterCore object under the caller's parent;
		// GetComponentsInChildren without includeInactive already yields only active objects.
		Transform parent = caller.transform.parent;

		foreach( var core in parent.GetComponentsInChildren<CharacterCore>() )
		{
			if( core.gameObject == null || core.gameObject.Equals( caller ) ) continue;

			if( core.gameObject.activeSelf )
			{
				core.gameObject.SetActive( false );
			}
		}
	}
}
