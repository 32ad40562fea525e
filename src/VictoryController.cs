/*
 * Plays the quest-end challenge panel. It fills three labels from the quest-end data, plays IN and
 * waits two seconds. It then merges the reward lists into the challenge statuses, passes those
 * statuses to the animator and plays a sound when any status is 2. Finally it plays OUT, waits one
 * second, switches to the result window and moves the camera there. Animator parameters are
 * addressed by the animStates member names.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// クエストが終了した時のアニメーション制御
/// </summary>
public class VictoryController : SystemBase<VictoryController> 
{
	public enum animStates
	{
		NONE,
		IN,
		OUT,
		challenge1_IN,
		challenge1_OUT,
		challenge2_IN,
		challenge2_OUT,
		challenge3_IN,
		challenge3_OUT
	}
	[SerializeField]
	Animator _animator;
	/// <summary>
	/// Uses the inspector-assigned Animator if there is one, otherwise looks up the first Animator
	/// in the children once and caches it.
	/// </summary>
	Animator animator
	{
		get
		{
			if (_animator == null)
			{
				_animator = GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	void Awake ()
	{
	}
	
	void Start () 
	{
		// Switches off the collider on this object when it starts.
		gameObject.GetComponent<Collider>().enabled = false;
	}
	
	/// <summary>
	/// 勝利時のアニメーションコルーチン
	/// </summary>
	public IEnumerator VictoryCoroutine ()
	{
		gameObject.SetActive(true);

        // Challenge labels and statuses come from the loaded quest-end data; this same object is
        // updated below before its values drive the animator.
        QuestchallengeStatus challenge = (ILoadJsonUserNlib<JsonData_QuestEnd, QuestEndResult>.GetInstance() as LoadJsons_QuestEnd).telegram.challenge;

        //任務名表示のセット　ラベルより、ご褒美情報をセットする
        UILabel LabelGold = transform.Find("challenge/challenge1/Label_challenge1").GetComponent<UILabel>();
        LabelGold.text = challenge.label_gold;

        UILabel LabelSilver = transform.Find("challenge/challenge2/Label_challenge2").GetComponent<UILabel>();
        LabelSilver.text = challenge.label_silver;

        UILabel LabelBronze = transform.Find("challenge/challenge3/Label_challenge3").GetComponent<UILabel>();
        LabelBronze.text = challenge.label_bronze;

        CallIn();
		// Labels are filled before IN so the panel opens with text; the two-second wait lets it
		// play before the statuses are applied.
		yield return new WaitForSeconds(2.00f);

        //中から、任務クリアしたご褒美情報を探し出して、格納する
        if (LoadJsons_QuestEnd.getResultData().challengeRewardList != null)
        {
            // Newly cleared and already cleared rewards both update the challenge object in place;
            // a null list is skipped.
            foreach (QuestTresure QT in LoadJsons_QuestEnd.getResultData().challengeRewardList) {
                challenge.setNewClearValue(QT);
            }
        }
        if(LoadJsons_QuestEnd.getResultData().alreadyChallengeList != null)
        {
            foreach (QuestTresure QT in LoadJsons_QuestEnd.getResultData().alreadyChallengeList)
            {
                challenge.setAlreadyClearValue(QT);
            }
        }


        // Each status integer drives its challenge's IN animation through an animator integer
        // parameter named after the enum member.
        CallChallenge1In(challenge.gold);
		CallChallenge2In(challenge.silver);
		CallChallenge3In(challenge.bronze);

        //任務クリアしていたら、サウンド追加
        if (challenge.gold == 2 ||
         challenge.silver == 2 ||
         challenge.bronze == 2)
        {
            // Plays at most one sound, on the core of FieldInterface.TargetPlayer, when any of the
            // three statuses is 2.
            CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer);
            AudioClipsetting.play(AudioClipsetting.Call.challenge_clear, core);
        }
        // OUT is triggered right after the statuses are set; the one-second wait then lets it run
        // before the result window.
        CallOut();
		
		yield return new WaitForSeconds(1.0f);
		
		// リザルト演出へ移行
		BattleTurnController.instance.changeState_resultWindowIni();
		// A camera telegram switches the camera to the result-window order for the target player.
		CameraEntity_TargetTelegram cet = new CameraEntity_TargetTelegram();
		cet.Set(CameraEntity_Default.CameraOrder.result_window.ToString(), FieldInterface.TargetPlayer, true);
	}
	
	void CallIn()
	{
		animator.SetBool(animStates.IN.ToString(), true);
	}
	
	void CallOut()
	{
		// Each challenge's IN integer is reset to 0 before its OUT flag is set, and the panel's
		// own OUT flag is set last.
		CallChallenge1Out();
		CallChallenge2Out();
		CallChallenge3Out();
		
		animator.SetBool(animStates.OUT.ToString(), true);
	}
	
	void CallChallenge1In(int status)
	{
		animator.SetInteger(animStates.challenge1_IN.ToString(), status);
	}
	void CallChallenge2In(int status)
	{
		animator.SetInteger(animStates.challenge2_IN.ToString(), status);
	}
	void CallChallenge3In(int status)
	{
		animator.SetInteger(animStates.challenge3_IN.ToString(), status);
	}
	
	void CallChallenge1Out()
	{
		animator.SetInteger(animStates.challenge1_IN.ToString(), 0);	// INアニメ禁止のため
		animator.SetBool(animStates.challenge1_OUT.ToString(), true);
	}
	void CallChallenge2Out()
	{
		animator.SetInteger(animStates.challenge2_IN.ToString(), 0);	// INアニメ禁止のため
		animator.SetBool(animStates.challenge2_OUT.ToString(), true);
	}
	void CallChallenge3Out()
	{
		animator.SetInteger(animStates.challenge3_IN.ToString(), 0);	// INアニメ禁止のため
		animator.SetBool(animStates.challenge3_OUT.ToString(), true);
	}
}
