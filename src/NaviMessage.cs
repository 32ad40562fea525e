/*
 * One navigation message. Init sets the label text, priority and display group. UpdateCoroutine,
 * started by the controller, triggers the IN animation and counts battle time while the loop state
 * plays until the keep time passes. It then triggers OUT, waits for the disable state, removes
 * itself from the controller's shown list and destroys its object. Alongside, UpdateDispNum tweens
 * it to its current row.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
class NaviMessage : MonoBehaviour
{
	public enum AnimStates
	{
		NONE  = 0,
		IN,
		OUT,
	}

	[SerializeField]
	public Animator mAnimator;
	public float    mFadeOutTime = 0.0f;
	public int      mDispIndex   = 0;
	public int      mPriority = 0;
	public int      mNotSameDisp = 0;//0は重複表示可、同じ数字同士は重複表示不可

	/// <summary>
	/// Both keep times are read from the common math status when each instance is created.
	/// </summary>
	public  readonly  float MESSAGE_KEEP_TIME = LoadJsons_MathStatussetting.GetCommonMathStatus().battle_navi_keep_time;
	public  readonly  float MESSAGE_KEEP_TIME_SHORT = LoadJsons_MathStatussetting.GetCommonMathStatus().battle_navi_keep_time_short;


	public readonly int			YPOS_1st       = 0;
	public readonly int			YPOS_2nd       = -32;
	public readonly int			YPOS_3rd       = -64;
	
    public void Init(string DispMessage,int DispPriority ,int NotSameDisp)
	{
        mAnimator = transform.GetComponent<Animator>();

		UILabel Label = transform.Find("position/Label").GetComponent<UILabel>();
		if(Label != null)
		{			
			Label.text = DispMessage;
		}
		
		mFadeOutTime = 0.0f;
		// The controller assigns the real id in DispMessage after Init.
		mDispIndex   = 0;

        mPriority = DispPriority;
     
		mNotSameDisp = NotSameDisp;
    }
	
	public IEnumerator UpdateCoroutine( )
	{
		if(mAnimator != null)
		{
			mAnimator.SetTrigger(AnimStates.IN.ToString());
		}
		
		StartCoroutine( UpdateDispNum());
    	var messageKeepTime = MESSAGE_KEEP_TIME;
		// フェードアウト開始時間まで待機
		while(mFadeOutTime < messageKeepTime)
		{
	        // Checked every frame: while messages are queued, the shorter keep time applies to
	        // time already counted.
	        if (SystemBase<BattleNavigationController>.Instance.GetNaviMessageReserveCount() > 0){
	        	messageKeepTime = MESSAGE_KEEP_TIME_SHORT;
	        }else{
	        	messageKeepTime = MESSAGE_KEEP_TIME;
	        }			
			
			//フェードアウトカウンタ時間はアニメーションが実行中である場合のみ進める
			if( IsAnimState("UI_layout_HUD_navigation@loop") )
			{
				// Uses battle delta time, so time only runs while the loop state plays and the
				// battle clock advances.
				mFadeOutTime += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			}
			yield return true;
		}
		
		if(mAnimator != null)
		{
			mAnimator.SetTrigger( AnimStates.OUT.ToString());
		}
		
		// ナビメッセージのアニメが完了するまで待機
		while(IsAnimState("UI_layout_HUD_navigation@disable") == false)
		{
			yield return true;
		}
	
		StopCoroutine( UpdateDispNum());
		
		//表示リストから自身を除外する
		SystemBase<BattleNavigationController>.Instance.ClearDispList(this.gameObject);
		
		GameObject.Destroy(gameObject);
		
		yield break;
	}
	
	IEnumerator UpdateDispNum( )
	{
		int LastDispListNum = 0;
		while(true)
		{
			// Rows 1 and 2 move to their y over 0.13 s; row 3 and not-shown (0) do not move.
			int DispListNum = SystemBase<BattleNavigationController>.Instance.GetDispListNum(mDispIndex);

			//前回フレームと比較して表示が変わっている場合はターゲット位置を設定
			if(DispListNum != LastDispListNum)
			{
				switch(DispListNum)
				{
					case 1:
						Vector3 vPos1 = gameObject.transform.localPosition;
						if(vPos1.y != YPOS_1st) {
							iTween.Stop(gameObject);
							iTween.MoveTo( gameObject , iTween.Hash("x" ,0, "y", YPOS_1st, "z", 0, "islocal", true, "time", 0.13f , "easetype", iTween.EaseType.linear));
						}
						break;
					case 2:
						if(gameObject.transform.localPosition.y != YPOS_2nd) {
							iTween.Stop(gameObject);	
							iTween.MoveTo( gameObject , iTween.Hash("x" ,0, "y", YPOS_2nd, "z", 0, "islocal", true, "time", 0.13f , "easetype", iTween.EaseType.linear));
						}
						break;
					case 3:
						break;
				}
			}
			
			LastDispListNum = DispListNum;
			
			yield return true;
		}
	}
	
	bool IsAnimState(string StateName)
	{
		// Unity's overloaded equality makes this true once the object has been destroyed.
		if(this == null){ return false; }
		AnimatorStateInfo CurrentBaseState = mAnimator.GetCurrentAnimatorStateInfo(0);
		
		string FullStateName = string.Format("Base Layer.{0}" , StateName);
		
		if (CurrentBaseState.IsName(FullStateName)){
			return true;
		}
		
		return false;	
	}
}
