/*
 * Static helpers for gimmick-tagged objects and a list of collected items, both stored on the
 * current Quest instance. GetCharacters caches a tag search until ResetCharacters. Ready and
 * HitTrigger forward a flag to the IGimmickActionImplement on each active gimmick, and
 * ReadyAtCheckGameStart defers Ready through a queue with a condition. The item methods keep a
 * list without duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectGimmick : ObjectCharacterBase
{
	static GameObject[] m_characters
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? null : LocationEntityBase<Quest>.getInstance().m_gimmick; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_gimmick = value; }
	}
	
	/// <summary>
	/// Without a Quest instance the getter hands back a new list each time, so adds and removes are
	/// lost.
	/// </summary>
	static List<GameObject> m_items
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? new List<GameObject>() : LocationEntityBase<Quest>.getInstance().m_items; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().m_items = value; }
	}
	
	static List<IGimmickActionImplement> gimmickcollection
	{
	    get{ return LocationEntityBase<Quest>.getInstance() == null ? new List<IGimmickActionImplement>() : LocationEntityBase<Quest>.getInstance().gimmickcollection; }
	    set{ if( LocationEntityBase<Quest>.getInstance() != null ) LocationEntityBase<Quest>.getInstance().gimmickcollection = value; }
	}

	static GameObject[] GetGimmick( string tagname )
	{
		// FindGameObjectsWithTag returns only active objects, so gimmicks inactive at the first
		// search stay out of the cache until a reset.
		return GameObject.FindGameObjectsWithTag( tagname );
	}

	public static GameObject[] GetCharacters()
	{
		if( m_characters == null )
		{
			m_characters = GetGimmick( Define._tag_gimmick );
		}
		return m_characters;
	}

	// 16/06/20 updateでキャラクターが生成された時に旧情報だと利用できないため
	public static void ResetCharacters()
	{
		m_characters = null;
	}

	public static bool IsMatchType( GameObject go )
	{
		return go != null && go.tag == Define._tag_gimmick;
	}

	/// <summary>
	/// True only for a DamageWall gimmick whose element appears in the character's breakable list;
	/// every other gimmick type returns false.
	/// </summary>
	public static bool IsCheckBreakableGimmick( CharacterCore CheckChr, GameObject CheckObj)
	{
		if( !CheckObj ) return false;
		if( CheckObj.tag != Define._tag_gimmick) return false;

		bool enable = false;
		IGimmickActionImplement component = CheckObj.GetComponent<IGimmickActionImplement>();
		
		if( component.setting.typeenum == GimmickSetting.gimmicktype.DamageWall )
		{
			List<BattleDefine.ELEMENT_TYPE> lst = CheckChr.GetBreakableElementWallList();
			if( lst != null )
			{
				foreach( BattleDefine.ELEMENT_TYPE elem in lst )
				{
					if( elem == component.mElement )
					{
						enable = true; break;
					}
				}
			}
		}

		return enable;
	}

	// ギミック用
	// 初期設定で表示非表示のステータスだったギミックの表示有無を更新する
	public static void Ready( bool bl )
	{
		foreach( GameObject character in ObjectGimmick.GetCharacters() )
		{
			// Inactive gimmicks are skipped; a gimmick without the component is logged and skipped
			// instead of stopping the loop.
			if( character.gameObject != null && character.gameObject.activeSelf )
			{
				IGimmickActionImplement component = character.GetComponent<IGimmickActionImplement>();

				if( component == null )
				{
					Debug.LogError( "Missing Gimmick Component ! at {0}", character.name );
					continue;
				}
				component.Ready( bl );
			}
		}
	}

	// ギミック用
	// トリガーフラグ変更
	public static void HitTrigger( bool bl )
	{
		foreach( GameObject character in ObjectGimmick.GetCharacters() )
		{
			if( character.gameObject != null && character.gameObject.activeSelf )
			{
				IGimmickActionImplement component = character.GetComponent<IGimmickActionImplement>();

				if( component == null )
				{
					Debug.LogError( "Missing Gimmick Component ! at {0}", character.name );
					continue;
				}


				// The trigger flag is changed only on colliders that are currently enabled.
				if( component.hit_collider != null )
				{
					if( component.hit_collider.enabled )
						component.hit_collider.isTrigger = bl;
				}
					
			}
		}
	}

	// ギミック用
	// 初期設定で表示非表示のステータスだったギミックの表示有無を更新する
	// スキップ時の表示も考慮する
	public static void ReadyAtCheckGameStart(bool bl)
	{
		// Frame count in the key gives calls from different frames distinct names; the first
		// lambda is the condition, true with no QuestMainMenu or once fieldInput is set, and the
		// second runs Ready.
		QueboxCollection.createQueboxAndAddQue( "ObjectGimmick.ReadyAtCheckGameStart." + Time.frameCount.ToString(),
			() => LocationEntityBase<QuestMainMenu>.getInstance() == null || LocationEntityBase<QuestMainMenu>.getInstance().fieldInput,
			() =>
			{
				Debug.Log("[Gimmick] ObjectGimmick. Ready. exec");
				Ready(bl);
			});
	}

	// Itemの取得・取り込みはフィールドから削除後に行う（0.5秒後とか）
	public static GameObject[] GetItemInfo()
	{
		// ToArray returns a separate array, so callers can add or remove items while iterating it.
		return m_items.ToArray();
	}
	public static void AddItem( GameObject obj )
	{
		// The Contains check keeps the list free of duplicates.
		if( !m_items.Contains( obj ) )
		m_items.Add( obj );
	}

	public static void RemoveItem( GameObject obj )
	{
		if( m_items.Contains( obj ) )
		m_items.Remove( obj );
	}

	public static void ResetItems()
	{
		m_items.Clear();
	}

}
