/*
 * Runs the login bonus display. The stamp and reward-window prefabs arrive through the Attach
 * methods, today's and the next day's objects and a sheet name through setters, and CheckReady
 * reports whether the required ones are set. CallBonus starts a coroutine that places the stamp on
 * today's object, waits one second, takes the first stamp of each BonusData list and opens the
 * reward window. Closing the window starts its out animation and raises get_bonus_end, which
 * callers can poll.
 */
using System.Collections;
using UnityEngine;

public class LoginBonusController : SystemBase<LoginBonusController> {

	private ECC_Animator_Controll	m_animater_controll;	//!< アニメーター情報
	private GameObject				m_stamp_prefab;			//!< スタンププレハブ
	private GameObject				m_stamp_object;			//!< スタンプオブジェクト
	private GameObject				m_get_prefab;			//!< 報酬ゲットプレハブ
	private GameObject				m_window;				//!< Window
	private GameObject				m_now_object;			//!< 今日用オブジェクト.
	private GameObject				m_next_object;			//!< 次日オブジェクト.
	private string					m_sheet_name;			//!< シート名.
	/// <summary>
	/// Set only by CloseWindow and not cleared anywhere in this class.
	/// </summary>
	private bool					m_get_bonus_end = false;//!< ボーナスゲット終了フラグ.

	/// <summary>
	/// ボーナスゲット終了フラグ.
	/// </summary>
	public bool get_bonus_end {
		get { return m_get_bonus_end; }
	}

	/// <summary>
	/// スタンプも受け取り.
	/// </summary>
	/// <param name="telegram">
	/// 参照.
	/// </param>
	private void AttachStampPrefab(VALVORIASendMessageTelegram telegram)
	{
		Debug.Log( "AttachStampPrefab : {0}", telegram.gameObject.name );
		m_stamp_prefab = telegram.gameObject;
	}
	/// <summary>
	/// ボーナスプレハブ受け取り.
	/// </summary>
	/// <param name="telegram">
	/// 参照.
	/// </param>
	private void AttachGetPrefab(VALVORIASendMessageTelegram telegram)
	{
		Debug.Log( "AttachGetPrefab : {0}", telegram.gameObject.name );
		m_get_prefab = telegram.gameObject;
	}
	/// <summary>
	/// 今日オブジェクト取得設定.
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	public void SetNowObject( GameObject obj ){
		m_now_object = obj;
	}
	/// <summary>
	/// 次日オブジェクト取得設定.
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	public void SetNextObject( GameObject obj ){
		m_next_object = obj;
	}
	/// <summary>
	/// シート名設定.
	/// </summary>
	/// <param name="sheet_name">シート名</param>
	public void SetSheetName( string sheet_name )
	{
		m_sheet_name = sheet_name;
	}

	/// <summary>
	/// 準備が出来ているか.
	/// </summary>
	/// <returns>結果</returns>
	public bool CheckReady()
	{
		// The next-day object and sheet name are not required; without a next object the next
		// stamp is simply null.
		if( m_now_object == null ||
			m_stamp_prefab == null ||
			m_get_prefab == null )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// ボーナスゲット呼び出し.
	/// </summary>
	public void CallBonus()
	{
		StartCoroutine( CallGetBonus() );
	}

	/// <summary>
	/// ボーナス遅延呼び出し.
	/// </summary>
	private IEnumerator CallGetBonus()
	{
		// The stamp is placed before the delay, so it appears one second ahead of the window.
		CallStamp( m_now_object );
		yield return new WaitForSeconds( 1.0f );
		// Only the first entry of each stamp list is used; an empty list leaves that stamp null.
		BonusData	now_data	= m_now_object.GetComponent<BonusData>();
		StampData	now_stamp	= null;
		if( 0 < now_data.stamp_list.Count ){
			now_stamp =now_data.stamp_list[ 0 ];
		}
		StampData	next_stamp	= null;
		if( null != m_next_object ){
			BonusData next_data = m_next_object.GetComponent<BonusData>();
			if( 0 < next_data.stamp_list.Count ){
				next_stamp = next_data.stamp_list[ 0 ];
			}
		}
		OpenWindow( now_stamp, next_stamp );
	}

	/// <summary>
	/// スタンプを表示.
	/// </summary>
	public void CallStamp( GameObject target ){
		// The stamp is created once; later calls, even with another target, create nothing and
		// play no sound.
		if( null == m_stamp_object ){
			m_stamp_object = FactoryPrefab.Create( m_stamp_prefab, target );
			SystemBase<AudioManager2>.Instance.ReqSE( AudioClipsetting.CallSE.se_LogInStamp.ToString() );
		}
	}

	/// <summary>
	/// ウインドウを開く.
	/// </summary>
	/// <param name="aStampNow">Now stamp.</param>
	/// <param name="aStampNext">Next stamp.</param>
	public void OpenWindow( StampData aStampNow, StampData aStampNext )
	{
		// The window, its labels and its sound are set up only on the first call for this
		// controller.
		if( null == m_window ){
			// The window is created under this controller's parent rather than under this object.
			m_window = FactoryPrefab.Create( m_get_prefab, this.transform.parent.gameObject );
			m_animater_controll = m_window.GetComponent<ECC_Animator_Controll>();
			GameObject item01_obj = m_window.transform.FindChild( "item01" ).gameObject;
			setItemIcon( item01_obj , aStampNow );

			Transform label_bonus_obj = m_window.transform.FindChild( "next/Label_bonus" );
			Transform label_event_obj = m_window.transform.FindChild( "title/Label_event" );
			Transform next_event_obj = m_window.transform.FindChild( "next/Label_next" );

			// With a title label, a localized format receives the sheet name as {0} and today's
			// stamp value as {1}.
			if(label_event_obj != null) {
				UILabel label = label_event_obj.GetComponent<UILabel>();
				string fmt = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LoginBonusController.EventFormat", null);
				label.text = string.Format(fmt, m_sheet_name, aStampNow.stamp);
			}

			if( null != label_bonus_obj ){
				UILabel label_bonus = label_bonus_obj.GetComponent<UILabel>();
				// With a next stamp, the bonus label shows its prize through the "{0} x{1}"
				// format.
				if( null != aStampNext ){
					label_bonus.text = aStampNext.getPrizeNameFormat("{0} x{1}", "{0} x{1}");
				}
				else {
					// Without a next stamp, a window lacking the title label gets the
					// normal-window message in the bonus label, while one with a title gets the
					// event-window message in the next label instead.
					if(label_event_obj == null) {
						string txt = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LoginBonusController.OpenNormalWindow");
						label_bonus.text = txt;
					}
					else if(next_event_obj != null) {
						UILabel next_event_label = next_event_obj.GetComponent<UILabel>();
						string txt = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "LoginBonusController.OpenEventWindow");
						next_event_label.text = txt;
					}
				}
			}
			GameObject btn_ok = m_window.transform.FindChild( "btn_ok" ).gameObject;
			// The OK button calls CloseWindow by its name, so renaming that method detaches the
			// button.
			LPDNGUI.AddEventTrigger( btn_ok, this, "CloseWindow", "onClick" );
			SystemBase<AudioManager2>.Instance.ReqSE( AudioClipsetting.CallSE.se_LogInBonus.ToString() );
		}
	}

	/// <summary>
	/// ウインドウを閉じていく.
	/// </summary>
	public void CloseWindow()
	{
		System.Action seq = () => {
			m_window.SetActive(false);
		};
		// seq is handed to the animator controller with the OUT state and hides the window when
		// invoked; the end flag is raised right away rather than in that callback.
		m_animater_controll.setBool( ECC_Animator_Controll.types.OUT, seq,true);
		m_get_bonus_end = true;
	}

	/// <summary>
	/// アイテムアイコン設定.
	/// </summary>
	/// <param name="aObj">オブジェクト.</param>
	/// <param name="aStamp">スタンプ.</param>
	private void setItemIcon( GameObject aObj, StampData aStamp )
	{
		if( null == aObj ) return;

		UILabel label = aObj.GetComponentInChildren<UILabel>();
		
		// The slot's own sprite is removed before the thumbnail and frame are generated into it,
		// and a child named stamp is set to depth 55.
		Destroy( aObj.GetComponent<UISprite>() );
		Transform stampchild = aObj.transform.FindChild("stamp");
		if(stampchild){
			UISprite sps = stampchild.gameObject.GetComponent<UISprite>() as UISprite;
			if(sps != null) {
				sps.depth = 55;
			}
		}
		aStamp.FactoryThumbnailAndFrame( aObj );
		// The text goes to the first UILabel found under the slot, found before the thumbnail was
		// added.
		label.text = aStamp.getPrizeNameFormat("{0} x{1}", "{0} x{1}");

		// Every button in the icon is disabled so the reward display does not respond to presses.
		UIButton[] btns = aObj.GetComponentsInChildren<UIButton>();
		if( null != btns ){
			foreach( UIButton b in btns ){
				b.enabled = false;
			}
		}
		{	
			// アニメーションは全て殺す.
			ECC_DisplayAlternately da = aObj.GetComponentInChildren<ECC_DisplayAlternately>();
			if( null != da )
			{
				// The alternating display is left in its visible state before the component is
				// destroyed, so the icon stops switching while showing.
				da.UpdateVisible( true );
				Destroy( da );
			}
		}
	}
}
