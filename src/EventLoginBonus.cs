/*
 * Runs the event login bonus location. After AutoComponentPostAction it polls once per frame until
 * SetSheet has delivered a sheet. Then, when loading progress is finished and the shared
 * LoginBonusController is present and ready, it asks that controller to show the bonus once. The
 * sheet and its read flag are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventLoginBonus : LocationDefault<EventLoginBonus>
{
	//! ボーナスデータ.
	private static EventLoginBonusSheet	m_bonus_sheet = null;

	//! 読み込み結果.
	private static bool m_read_result = false;

	object _collection;

	/* constructor */
	public EventLoginBonus()
	{
	}

	public override void setMessageTable()
	{
	}

	public void SetSheet(EventLoginBonusSheet sheet)
	{
		m_bonus_sheet = sheet;
		m_read_result = true;
	}

	public EventLoginBonusSheet GetSheet()
	{ return m_bonus_sheet; }

	public override void AutoComponentPostAction ()
	{
		base.AutoComponentPostAction ();

		// Started by name, so renaming CheckFinish breaks this call without a compile error.
		StartCoroutine ("CheckFinish");
	}

	System.Collections.IEnumerator CheckFinish()
	{
		while(true) {
			// Waits one frame per pass.
			yield return true;

			if( m_read_result == false )
			{
				continue;
			}
			else if( m_read_result == true && m_bonus_sheet == null )
			{
				// パージ時
				// 登録処理に進む
				break;
			}
			else if( LocationEntityBase<EventLoginBonus>.getInstance().isProgressFinish && SystemBase<LoginBonusController>.Instance != null && SystemBase<LoginBonusController>.Instance.CheckReady() )
			{
				SystemBase<LoginBonusController>.Instance.CallBonus();
				break;
			}
		}
		yield break;
	}

	protected override ILoadStreamUserCollection<EventLoginBonus> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<EventLoginBonus>; }
	
	object collection {
		get {
			if (_collection == null) {
				_collection = new LSUser_LoginEventBonus<EventLoginBonus> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}


public class LSUser_LoginEventBonus<T> : ILoadStreamUserCollection<T>
{ 
	public override System.Type[ ] List () 
	{
		return new System.Type[ ] { 
			typeof(LoadJsons_GetEventLoginBonus) 
		};
	}
}
