/*
 * Runs one treasure reveal on the quest result screen. Start spawns the effect prefab under the
 * "effects" child, finds its Animator and starts Play. Play waits OpenWaitTime, plays a sound,
 * fires an animation trigger chosen by whether the item is new and whether skipping is on, then
 * waits a rarity-based time and sets IsEnd. The static flags and skip list are shared by every
 * instance and are reset only by ClearAnimParam.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class APEvent_QuestResult_TreasureController : AttachPrefabEvent_Base {

	public enum animStates
	{
		NONE,
		IN,		//落ちるときのアニメ
		OUT,	//落ちきったあと
		NEW		//新規取得時のアニメ
	}

	//============================================
	// 宝箱登場までの待機時間
	//============================================
	public static float WaitTime = 0.5f;

	//============================================
	// 各レアリティ毎の物を表示して消すまでの間隔
	//============================================
	public static readonly float GOLD_INTERVAL_TIME = 0.7f;		//ゴールド
	public static readonly float SILVER_INTERVAL_TIME = 0.35f;	//シルバー
	public static readonly float BRONZE_INTERVAL_TIME = 0.2f;		//ブロンズ
	
	[SerializeField]
	public float OpenWaitTime;

	//=========================================================================
	// 演出中の状態用パラメータ
	//=========================================================================
	public static bool mIsTimeStop = false;				//演出中の時間を止めているか
	public static bool mIsAnimeSkip = false;			//演出中のアニメーションをスキップしているか
	public static List<QuestTresure> mSkipGetTreasureList = new List<QuestTresure>();	//アニメスキップをしたときにどのクエストの宝箱を取得したか

	public static readonly float ADD_NEW_GOLD_INTERVAL_TIME = 1.15f;		//ゴールド
	public static readonly float ADD_NEW_SILVER_INTERVAL_TIME = 0.9f;		//シルバー
	public static readonly float ADD_NEW_BRONZE_INTERVAL_TIME = 0.6f;		//ブロンズ

	/// <summary>
	/// 演出中の状態用パラメータクリア
	/// </summary>
	public static void ClearAnimParam ()
	{
		mIsTimeStop = false;
		mIsAnimeSkip = false;
		// The list is static, so without this, treasures recorded during an earlier skip would
		// remain.
		mSkipGetTreasureList.Clear ();
	}

	[NonSerialized]
	public GameObject effect;
	[SerializeField]
	private GameObject _effect;

	
	Animator mAnim;

	private	bool mIsEnd;
	public bool IsEnd {
        get { return mIsEnd; }
    }

	public bool mIsNew;		//今回手に入れたアイテムか?
	public QuestTresure mGetTreasure;	//手に入れたアイテム情報

	void Awake()
	{
		
	}

	[ContextMenu("Start")]
	void Start ()
	{
		// Transform.Find returns null if there is no "effects" child, and the .gameObject call
		// then throws; effect must also be assigned before Start runs.
		_effect = FactoryPrefab.Create(effect, transform.Find("effects").gameObject);
		_effect.transform.localPosition = UnityEngine.Vector3.zero;

		mIsEnd = false;

		string targetEff = string.Format("effects/{0}",effect.name);
		if(transform.Find(targetEff) != null){
		mAnim = transform.Find(targetEff).gameObject.GetComponent<Animator>();
		}
		StartCoroutine(Play());
	}
	
	IEnumerator Play(){
		while (OpenWaitTime > 0) {

			// While the shared time-stop flag is set, the countdown freezes, but the coroutine
			// still yields every frame.
			if(!mIsTimeStop){
				OpenWaitTime  -= Time.deltaTime;
			}
			
			yield return new WaitForEndOfFrame();
		}

		SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_ItemGet.ToString());


		if(mIsNew){
			mAnim.SetTrigger(animStates.NEW.ToString());

			// When skipping, no window opens; the treasure is only recorded in the shared list.
			if(!mIsAnimeSkip){
				StartCoroutine(NewGetCoroutine());
			}else{
				mSkipGetTreasureList.Add(mGetTreasure);
			}

		}else{
			if(mIsAnimeSkip){
				mAnim.SetTrigger(animStates.OUT.ToString());
			}else{
				mAnim.SetTrigger(animStates.IN.ToString());
			}
		}

		// Yielding a plain value waits one frame before the timing below begins.
		yield return true;

		//ベースとなる表示時間を足す
		float END_WAIT_TIME = 0.0f;
		if(mGetTreasure.isGold)			END_WAIT_TIME += GOLD_INTERVAL_TIME;
		else if(mGetTreasure.isSilver)	END_WAIT_TIME += SILVER_INTERVAL_TIME;
		else							END_WAIT_TIME += BRONZE_INTERVAL_TIME;
		// For a new gold item the wait is 0.7 + 1.15 = 1.85 seconds; a non-new bronze item waits
		// only 0.2.
		if(mIsNew)						
			if(mGetTreasure.isGold)			END_WAIT_TIME += ADD_NEW_GOLD_INTERVAL_TIME;
			else if(mGetTreasure.isSilver)	END_WAIT_TIME += ADD_NEW_SILVER_INTERVAL_TIME;
			else							END_WAIT_TIME += ADD_NEW_BRONZE_INTERVAL_TIME;



		float waitTime = 0.0f;
		// This wait ignores mIsTimeStop, so it keeps running even while time is stopped.
		while (waitTime < END_WAIT_TIME) {
			waitTime  += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		mIsEnd = true;
	}

	IEnumerator NewGetCoroutine(){
		float WAIT_TIME = 0.0f;
		// If none of the three rarity flags is set, WAIT_TIME stays 0 and the window opens without
		// delay.
		if(mGetTreasure.isGold)			WAIT_TIME = ADD_NEW_GOLD_INTERVAL_TIME;
		else if(mGetTreasure.isSilver)	WAIT_TIME = ADD_NEW_SILVER_INTERVAL_TIME;
		else if(mGetTreasure.isBronze)	WAIT_TIME = ADD_NEW_BRONZE_INTERVAL_TIME;

		float waitTime = 0.0f;
		while (waitTime < WAIT_TIME) {
			waitTime  += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		ResultNewGetController controller = SystemBase<ResultNewGetController>.Instance;
		controller.OpenWindow(mGetTreasure);
	}

}
