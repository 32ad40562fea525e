/*
 * Runs the login bonus location. After its components are set up, it polls each frame until
 * SetSheet has delivered a sheet. Then, once loading progress is finished and the shared
 * LoginBonusController is present and ready, it calls that controller's bonus a single time and
 * stops. A null sheet ends the wait without calling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonus : LocationDefault<LoginBonus>
{
	//! ボーナスデータ.
	private static LoginBonusSheet	m_bonus_sheet = null;

	//! 読み込み結果.
	private static bool m_read_result = false;

	object _collection;

	/* constructor */
	public LoginBonus()
	{
	}
	
	public override void setMessageTable()
	{
	}

	public void SetSheet(LoginBonusSheet sheet)
	{
		// Both fields are static, so the sheet and the flag are shared by all instances.
		m_bonus_sheet = sheet;
		m_read_result = true;
	}

	public LoginBonusSheet GetSheet()
	{ return m_bonus_sheet; }

	public override void AutoComponentPostAction ()
	{
		base.AutoComponentPostAction ();

		// Started by name; renaming the method breaks this call silently.
		StartCoroutine ("CheckFinish");
	}

	System.Collections.IEnumerator CheckFinish()
	{
		while(true) {
			// Yielding a plain value waits one frame before the next check.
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
			else if( LocationEntityBase<LoginBonus>.getInstance().isProgressFinish && SystemBase<LoginBonusController>.Instance != null && SystemBase<LoginBonusController>.Instance.CheckReady() )
			{
				SystemBase<LoginBonusController>.Instance.CallBonus();
				break;
			}
		}
		yield break;
	}

	protected override ILoadStreamUserCollection<LoginBonus> getLSUserCollectionClass()
	{ return collection as ILoadStreamUserCollection<LoginBonus>; }
	
	object collection {
		get {
			if (_collection == null) {
				_collection = new LSUser_LoginBonus<LoginBonus> () {
					gameObject = gameObject
				};
			}
			
			return _collection;
		}
	}
}


public class LSUser_LoginBonus<T> : ILoadStreamUserCollection<T>
{ 
	public override System.Type[ ] List () 
	{
		return new System.Type[ ] { 
			typeof(LoadJsons_GetLoginBonus) 
		};
	}
}
