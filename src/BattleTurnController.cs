/*
 * Runs a quest battle's turn count, its change from one wave to the next and its end-of-quest
 * result sequence from one MonoBehaviour, which Awake stores in the static instance that the
 * static helpers use. Next counts a turn against a cap and plays a telop. Half a second later it
 * swaps Player and Enemy and fires the callback stored by the previous call. LoadNewWave hands
 * four callbacks to LoadNewWaveCoroutine, which calls them in order between waits on camera moves,
 * the step loader, enemy creation and the field controller. callGameResultCoroutine steps through
 * ResultWaitStatus: each tick it sends the state's name as a message to
 * BattleTurnCoroutineActions, whose handlers pick the next state through the changeState methods.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
/// <summary>
/// Battle turn controller class.
/// クエストの手番フレームワーククラス
/// </summary>

public class BattleTurnController : MonoBehaviour, IBattleTurnController
{
	public enum Turn
	{
		Start,    //開始手番
		Player,   //プレイヤー手番
		Enemy,    //敵手番
		Wait,     //待機手番
		Exit,     //リザルト画面
	}

	public enum WaitStatus
	{
		initialize,    //初期値
		stepLoaderInit,  //ステップ読込開始
		stepLoaderReady, //ステップ読込待機
		ready,           //済状態
		moving,          //モーション中
		checkinfo,       //情報同期
		afterwait,       //一区切り
		finish,          //終了
	}

	/// <summary>
	/// Steps of the result sequence; each member name is also the name of the
	/// BattleTurnCoroutineActions method that is called for it, so renaming one breaks the message
	/// dispatch.
	/// </summary>
	public enum ResultWaitStatus
	{
		ready,    //初期値
		readyRun, //初期値
		resultPouseIni,  //終了中
		resultPouseRun,  //終了中
		resultPouseEnd,  //終了中
		resultWindowIni,  //終了中
		resultWindowRun,  //終了中
		resultWindowEnd,  //終了中
		resultFriendIni,  //終了中
		resultFriendRun,  //終了中
		resultFriendEnd,  //終了中
		resultRaidBossIni,  //終了中
		resultRaidBossRun,  //終了中
		resultRaidBossEnd,  //終了中
		finish
	}

	public enum ChangeFromWavePoint
	{
		Start,    //アクション可能
		Wait,     //ウェーブクリア演出中
		Changed   //ウェーブ移動完了
	}

	#region BattleResultSetting
	/// <summary>
	/// Read through DevelopPlayerSettings on every access, so the result timings and the menu path
	/// come from that settings object.
	/// </summary>
	public static BattleResultSetting battleResultSetting { get { return DevelopPlayerSettings.instance.battleResultSetting; } }
	#endregion

	/// <summary>
	/// Set in Awake. Reset and the result handlers use it without a null check, so they need Awake
	/// to have run; steploaderWait logs an error instead.
	/// </summary>
	public static BattleTurnController instance { get; private set; }


	public static BattleTurnController GetInstance()
	{
		return instance;
	}

	private static Turn   default_turn = Turn.Player;

	/// <summary>
	/// Starts a battle at turn 0 of 99 in the default turn; it goes through GetInstance, so calling
	/// it before any Awake throws a NullReferenceException.
	/// </summary>
	public static void Reset()
	{
		GetInstance().turn_number_current  = 0;
		GetInstance().turn_number_max      = 99;
		GetInstance().turn_state_current   = default_turn;
	}

	/// <summary>
	/// Replaces the turn cap and redraws the counter; returns this so calls can be chained.
	/// </summary>
	public IBattleTurnController SetTurnMax(int num)
	{
		turn_number_max = num;
		setInfoMessage();
		return this;
	}


	/// <summary>
	/// Seconds that CallTelop waits after starting a telop before it runs its callback.
	/// </summary>
	private const float turn_wait_time = 0.5f;

	void Awake()
	{
		BattleTurnController.instance = this;
		BattleTurnController.Reset();
		// Shows literal zeros; the stored turn and the cap of 99 appear only from the next
		// parameterless setInfoMessage call.
		setInfoMessage(0,0);
	}
	
	/// <summary>
	/// With Telop.None nothing is played and the action is never called. Otherwise the telop is
	/// played by its enum name, and a newly added Timer component runs the action after
	/// turn_wait_time. Each call adds another Timer to this object.
	/// </summary>
	public void CallTelop(IActionTelop telop, TelopDefines.Telop telopname, System.Action action)
	{
		if (telopname != TelopDefines.Telop.None)
		{
			telop.Play(telopname.ToString());
			gameObject.AddComponent<Timer>().WaitForCallback(turn_wait_time, action);
		}
	}

	//ターンを終了/開始します
	public void Next<T>(T m, IActionTelop telop, System.Action action)
	{
		var tele_name = TelopDefines.Telop.None;
		System.Action telop_callback = ()=>{};

		// Only the Player and Enemy turns advance; in Start, Wait or Exit the telop stays None, so
		// CallTelop does nothing and the action is not stored.
		switch (turn_state_current)
		{
			case Turn.Player:
			case Turn.Enemy:
				// When the cap is reached, AddTurnNumber has already raised the game-over event,
				// and this returns before CallTelop, so no telop plays and the turn does not flip.
				if (!AddTurnNumber()) {
					tele_name = TelopDefines.Telop.GameOver;
					return;
				}
				tele_name = TelopDefines.Telop.Player;
				// Runs after the telop delay: it flips the turn, fires the callback stored
				// earlier, then stores this call's action, so each action runs one turn change
				// later. Example: Next(a) flips and fires the initial callback, storing a; Next(b)
				// flips back, fires a and stores b.
				telop_callback = ()=>{
					turn_state_current = turn_state_current == Turn.Player ? Turn.Enemy : Turn.Player;
					turn_change_callback_action.Invoke();
					turn_change_callback_action = action;
				};
				   break;
		}

		CallTelop(telop, tele_name, telop_callback);
	}

	//ターンの計算を行います
	//ターン計算の結果行動不能ならfalseを返します
	protected bool AddTurnNumber()
	{
		// Example with max 99: a counter at 98 becomes 99 and true is returned; at 99 it stays 99,
		// the game-over event fires and false is returned.
		if (turn_number_current < turn_number_max) {
			turn_number_current += 1;
			setInfoMessage();
			return true;
		}
		else
		{
			APEvent_QuestMainMenu.Event_Game_Over();

			return false;
		}
	}

	private ViewInfoMessage _infomessage;

	/// <summary>
	/// Created on first access with the name from AttackMenusetting_Getter.common, or null when
	/// that is missing; later changes to that name don't replace the cached view.
	/// </summary>
	private ViewInfoMessage infomessage
	{
		get
		{
			string info_objectname = AttackMenusetting_Getter.common == null
				? null : AttackMenusetting_Getter.common.info_objectname;
			if (_infomessage == null)
			{
				_infomessage = new ViewInfoMessage(info_objectname);
			}
			return _infomessage;
		}
	}

	/// <summary>
	/// Starts as a no-op so the first turn flip in Next has something to invoke.
	/// </summary>
	private System.Action turn_change_callback_action = ()=>{};
	public void setCurrentTurnChangeCallbackAction(System.Action action)
	{
		this.turn_change_callback_action = action;
	}

	/// <summary>
	/// A call with no arguments picks this overload over the params one, so it shows the current
	/// turn and the cap.
	/// </summary>
	public void setInfoMessage()
	{
		setInfoMessage(turn_number_current, turn_number_max);
	}

	public void setInfoMessage(params object[] args)
	{
		infomessage.View(args);
	}

	public Turn turn_state_current;//ターン状態
	public int  turn_number_current;//ターン数
	public int  turn_number_max;//ターン数最大
	/// <summary>
	/// Set to Wait after the next-wave telop starts and to Changed once the fade time has run out;
	/// this class never sets it back to Start.
	/// </summary>
	public ChangeFromWavePoint isChangeFromWave = ChangeFromWavePoint.Start;


	/// <summary>
	/// Always waits one frame, then polls each frame while a Quest instance exists and reports its
	/// progress unfinished. With no Quest instance it proceeds right after that first frame. The
	/// action runs once, at the end.
	/// </summary>
	private static IEnumerator isProgressFinish(System.Action _action)
	{
		yield return true;
		while (LocationEntityBase<Quest>.getInstance() != null && !LocationEntityBase<Quest>.getInstance().isProgressFinish) {
			yield return true;
		}
		_action();
	}

	//----- Next Wave -----//
	[SerializeField] private bool isLoadNewWaveCoroutineMove;
	/// <summary>
	/// Overwritten from the telegram's fade time on each wave load and counted down by frame time.
	/// </summary>
	[SerializeField] private float wavechange_fadetime;

	public void LoadNewWave()
	{
		Debug.Log ("<color=#fff000>call next wave </color>");

		// Guard against overlapping wave loads: only the end of LoadNewWaveCoroutine clears this
		// flag, so a coroutine stopped midway leaves every later call returning here.
		if (isLoadNewWaveCoroutineMove) {
			return;
		}


		// Runs first in the coroutine, once no player guide is running: it removes all enemies,
		// resets gimmick items and marks the menu as being in an event.
		System.Action preaction = () => {
			Debug.Log ("...call Event_Load_Next_Wave.preaction");
			LocationEntityBase<QuestMainMenu>.getInstance ().deathAllEnemy ();
			ObjectGimmick.ResetItems ();

			LocationEntityBase<QuestMainMenu>.getInstance ().isEvent = true;
		};

		// Advances the step loader, then waits through isProgressFinish for quest progress to
		// finish. extend is the coroutine's completion signal, and it is called before the enemies
		// are reset.
		System.Action<System.Action> mainaction = (System.Action extend) => {
			Debug.Log ("...call Event_Load_Next_Wave.mainaction");
			StepLoaderController.instance.Next();
			instance.StartCoroutine (isProgressFinish (() => {
				Debug.Log ("<color=#fff000>on new wave! ...loaded isProgress Finish</color>");
				extend.Invoke();

				ObjectEnemy.ResetCharacters();
			}));
		};

		// Runs once the new field is up: it readies the quest icons, then repositions each
		// player's icon from its character settings and resets the player's transform.
		System.Action onload = () => {
			Debug.Log ("...call Event_Load_Next_Wave.onload");
			ParameterQuestIcon.instantce.RepositionReady();

			foreach (var plr in ObjectPlayer.GetCharacters()) {
				var core = ObjectCharacterTemp.GetTemp<CharacterCore>(plr);

				ParameterQuestIcon.instantce.Reposition(plr, core.character_setting);

				core.initTransform();
			}
		};

		// Last step: on the tutorial boss stage it adds STORM_GAUGE_MAX times
		// STORM_GAUGE_STOCK_MAX to the storm gauge. It then restores the combo display, stage info
		// and navigation and clears the change and item flags.
		System.Action finalize = () => {
			if (APEvent_PlayerGuide.isTutorialBossStage ())
			{
				var chainstorm = SystemBase<StormGaugeController>.Instance;
				chainstorm.AddGauge(chainstorm.STORM_GAUGE_MAX*chainstorm.STORM_GAUGE_STOCK_MAX);
			}
			Debug.Log ("...call Event_Load_Next_Wave.finalize");
			SystemBase<ChainController>.Instance.DispStormCombo(true);
			LocationEntityBase<QuestMainMenu>.getInstance().UnloadAssets();
			ParameterWaveNum.refresh();
			SystemBase<BattleObjectController>.Instance.SetStageInfo();
			SystemBase<BattleNavigationController>.Instance.SetActive(true);
			APEvent_QuestMainMenu.Event_Change();

			LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
			LocationEntityBase<QuestMainMenu>.getInstance().isItemClear = false;
		};



		// Set before the coroutine starts, so a second call in the same frame already returns
		// early.
		isLoadNewWaveCoroutineMove = true;
		StartCoroutine (LoadNewWaveCoroutine (preaction, mainaction, onload, finalize));
	}

	IEnumerator LoadNewWaveCoroutine(System.Action preaction, System.Action<System.Action> mainaction, System.Action onload, System.Action finalize)
	{
		// Waits until no player guide is running, then locks guides out until the end of the wave
		// change.
		while (APEvent_PlayerGuide.IsPlayerGuideExec())
		{
			yield return true;
		}
		APEvent_PlayerGuide.isExecLock = true;


		isLoadNewWaveCoroutineMove = true;
		var loadinghundle = "LoadNewWaveCoroutine.hundle";

		//アクティブなプレイヤー
		var activeCharacters = ObjectPlayer.GetWaveProductionCharacters()
			.Select(c => ObjectCharacterTemp.GetTemp<CharacterCore>(c))
				.ToArray();

		CharacterCore_PlayWaveTelegram telegram = DevelopPlayerSettings.instance.characterCore_PlayWaveTelegram;


		preaction();    //Callback
		Debug.Log ("<color=#fff000>next wave 1</color>");



		var wave_cleard_zoom = false;

		//クリアモーションを再生
		int index = 0;//モーション毎のCHの定位置を作る
		// Only active, living characters take a slot in telegram.transitionpos, so it needs at
		// least that many entries. Example: with three characters and the second one dead, slots 0
		// and 1 are used.
		foreach (var c in activeCharacters)
		{
			if(!c.gameObject.activeSelf || !c.GaugeController.isAlive())
			{
				continue;
			}
			//クリア散開イメージ画像時のCHポジ
			c.transform.position = telegram.transitionpos[index++];
			ObjectCharacterTemp.GetTemp<CharacterCore>(c.gameObject).PlayWaveClear (c.gameObject.Equals (FieldInterface.TargetPlayer));
		}

		//クリア後の演出用にフィールドを準備
		var transition = BattleFieldController.instance.ChangeFieldToTransition (true, activeCharacters.Select(c=>c.gameObject).ToArray());

		//キャラ達が綺麗に並ぶように可愛くする
		new CameraEntity_TargetTelegram ()
			.SetCallback (() => {
				// Set when the clear camera move ends; the loop below holds everything after it
				// until then. The transition field switched on just before this move returns the
				// object that later serves as the transition camera's world target.
				wave_cleard_zoom = true;
			})
			.Set (CameraEntity_Default.CameraOrder.wave_clear.ToString (), FieldInterface.TargetPlayer, true, false);




		//マップイメージをロードしていく
		//これ、完了を待たないでユーザー操作に任せるのは腰が引けるけどCXでは動かすようにしたから、一応スルーでいけるんじゃ無いだろうか？

		AudioClipsetting.play (AudioClipsetting.Call.nextwave,ObjectCharacterTemp
			.GetTemp<CharacterCore> (FieldInterface.TargetPlayer));

		//クリア演出が出来てから、じゃないとラグで酷いことなる
		while (!wave_cleard_zoom) {
			yield return true;
		}
		// Cleared here so the later wait can tell when the field controller has been set again;
		// the transition is then switched off on that new instance.
		BattleFieldController.instance = null;
		Debug.Log ("<color=#fff000>next wave 2</color>");


		yield return true;//１フレームほのぼの

		Debug.Log ("<color=#fff000>next wave 2.1</color>");

		//moduleEnemyのLoadNewWave等終わり待ち
		var is_finish_mainaction = false;
		// The callback only sets the flag; the loop below resumes once the step loader and quest
		// progress are done.
		mainaction(()=>{//エネミー等の復帰
			is_finish_mainaction = true;
			Debug.Log ("on new wave! ...LoadNewWaveCoroutine.callback");
		});

		Debug.Log ("<color=#fff000>next wave 3</color>");

		while (!is_finish_mainaction) {
			yield return true;
		}


		// Waits for the new wave's enemy list to exist before hiding their gauges.
		while (ObjectEnemy.GetCharacters() == null)
		{
			yield return true;
		}
		ObjectEnemy.ChangeGaugeActive(false);

		Debug.Log ("<color=#fff000>next wave 4</color>");

		foreach (var c in activeCharacters) {//クリア時にCHの状態を引き継ぐために移動を上側に

			c.PlayWaveClear (telegram);
		}

		//雑ぅ
		SystemBase<AudioManager2>.Instance.ReqSE("se_FinishAttack");

		// Adds an empty marker object to the quest's progress list for the rest of the transition;
		// it is removed and destroyed once a field controller exists again.
		GameObject loading = FactoryPrefab.Initialize (new GameObject(":LoadNewWaveCoroutine"), LocationEntityBase<Quest>.getInstance ().gameObject);
		LocationEntityBase<Quest>.getInstance ().AddProgressList (loading);
		isChangeFromWave = ChangeFromWavePoint.Wait;
		LocationEntityBase<QuestMainMenu>.getInstance()
			.nextWaveTelop (() => {
			});
		Debug.Log ("<color=#fff000>next wave 4.1</color>");
		bool new_wave_loaded = false;

		wavechange_fadetime = telegram.fadetime;
		// activeCharacters is captured once and its first entry is the target of this and the
		// wave-start camera move, so the array must not be empty. new_wave_loaded turns true when
		// this move ends.
		new CameraEntity_TargetTelegram ()
			.SetCallback (() => {
				new_wave_loaded = true;
			})
			.setTargetIndexObject (CameraEntity_TargetTelegram.tgt.world, transition)
			.Set (CameraEntity_Default.CameraOrder.wave_transition.ToString (), activeCharacters [0].gameObject, true, false);

		//モーション待ち
		while (!new_wave_loaded) {
			yield return true;
		}


		while (BattleFieldController.instance == null) {//待ってあげおねがい
			yield return true;
		}

		Debug.Log ("<color=#fff000>next wave 5</color>");

		LocationEntityBase<Quest>.getInstance ().RemoveProgressList (loading);
		Destroy (loading);


		//WAIT:後は時間で終了
		while (wavechange_fadetime > 0) {
			// Counts down by frame time: a fade time of 1 second at 60 frames per second takes
			// about 60 frames, and a value of zero or less skips the wait.
			wavechange_fadetime -= Time.deltaTime;
			yield return true;
		}
		isChangeFromWave = ChangeFromWavePoint.Changed;

		Debug.Log ("<color=#fff000>next wave 5.1</color>");

		foreach (var c in activeCharacters) {
			c.MoveStop ();
		}

		Debug.Log ("<color=#fff000>next wave 6.1 @ BattleFieldController.instance:{0}</color>",BattleFieldController.instance);
		Debug.Log ("<color=#fff000>next wave 6.2 @ activeCharacters:{0}</color>",activeCharacters);

		BattleFieldController.instance.ChangeFieldToTransition (false, activeCharacters.Select((c)=>c.gameObject).ToArray());

		Debug.Log ("<color=#fff000>next wave 6</color>");

		onload ();


		//リプレイヤーのアクションを再生する
		var player = PlayWaveCoroutine(activeCharacters, telegram);
		// Stepped by hand and each yielded value passed on, so the inner WaitForSeconds delays
		// still pause this coroutine.
		while (player.MoveNext ()) {//ホビホビウェーブを再生していく	
			yield return player.Current;
		}

		//キャラ達が綺麗に並ぶように可愛くする
		bool new_wave_cameramove = false;
		new CameraEntity_TargetTelegram ()
			.SetCallback (() => {
				new_wave_cameramove = true;
			})
			.Set (CameraEntity_Default.CameraOrder.wave_start.ToString (), activeCharacters [0].gameObject, true, false);

		Debug.Log ("<color=#fff000>next wave 7</color>");


		//モーション待ち
		while (!new_wave_cameramove) {
			yield return true;
		}

		Debug.Log ("<color=#fff000>next wave 8</color>");
		// finalize runs before the busy flag and the guide lock are cleared.
		finalize ();

		isLoadNewWaveCoroutineMove = false;
		APEvent_PlayerGuide.isExecLock = false;
	}

	/// <summary>
	/// All characters get their pre-start call in the same frame; after one frame each starts in
	/// turn, telegram.waittime apart. Example: with a waittime of 0.2 and three characters, they
	/// start about 0.2, 0.4 and 0.6 seconds later.
	/// </summary>
	IEnumerator PlayWaveCoroutine(CharacterCore[] activeCharacters, CharacterCore_PlayWaveTelegram telegram)
	{
		foreach (var c in activeCharacters) {
			c.PlayPreWaveStart(telegram);
		}

		yield return true;

		foreach (var c in activeCharacters) {//ゆるさんぞレベルで遊ぶの禁止なのでsorterは不要
			yield return new WaitForSeconds (telegram.waittime);
			c.PlayWaveStart(telegram);
		}
	}

	/// <summary>
	/// True in ready or stepLoaderReady; stepLoaderInit and every other state count as not ready.
	/// </summary>
	public bool WaitstatusIsReady
	{
		get
		{
			return this.currentWaitStatus == WaitStatus.ready
				|| this.currentWaitStatus == WaitStatus.stepLoaderReady;
		}
	}

	/// <summary>
	/// true marks the step loader as loading (stepLoaderInit) and false as done (stepLoaderReady);
	/// without an instance it only logs an error.
	/// </summary>
	public static void steploaderWait(bool bl)
	{
		if (BattleTurnController.GetInstance() != null)
		{
			BattleTurnController.GetInstance().currentWaitStatus = bl
					? WaitStatus.stepLoaderInit
					: WaitStatus.stepLoaderReady;
		}
		else
		{
			Debug.LogError("Missing BattleTurnContr. Instance!");
		}
	}

	[SerializeField]
	public WaitStatus currentWaitStatus;

	private ResultWaitStatus _currentResultWaitStatus = ResultWaitStatus.ready;

	[SerializeField]
	public	ResultWaitStatus currentResultWaitStatus {
		get {
			return _currentResultWaitStatus;
		}
		private set {
			_currentResultWaitStatus = value;
		}
	}
	/// <summary>
	/// Written by the changeState methods and copied into currentResultWaitStatus after each tick
	/// of callGameResultCoroutine.
	/// </summary>
	public	ResultWaitStatus nextResultWaitStatus;

	/// <summary>
	/// Each call adds another BattleTurnCoroutineActions component. Ini states run their handler
	/// once, because the switch then moves them to their Run state. Run and End states keep
	/// whatever next state a handler or timer has set, so an empty handler makes the loop idle in
	/// that state. For finish, the handler runs, then the callback, and the coroutine ends.
	/// </summary>
	public	IEnumerator callGameResultCoroutine(System.Action callback)
	{
		//RPC≒MainThread≠CoroutineであってもCoroutine満たすのでMethod的にCoroutineを呼び出す
		this.gameObject.AddComponent<BattleTurnCoroutineActions>();
		// Example: ready's handler sets readyRun, so the loop idles in readyRun until its timer
		// calls changeState_resultPouseIni; that handler runs once and the switch then moves to
		// resultPouseRun.
		currentResultWaitStatus = ResultWaitStatus.ready;

		while (true)
		{
			// Calls the method named like the state on every component of this object, so handler
			// names must match the enum member names exactly.
			this.SendMessage(this.currentResultWaitStatus.ToString());

			switch (this.currentResultWaitStatus)
			{
			    case ResultWaitStatus.resultPouseIni:
					nextResultWaitStatus = ResultWaitStatus.resultPouseRun;
					   break;

				case ResultWaitStatus.resultWindowIni:
					nextResultWaitStatus = ResultWaitStatus.resultWindowRun;
					   break;

				case ResultWaitStatus.resultFriendIni:
					nextResultWaitStatus = ResultWaitStatus.resultFriendRun;
					   break;

				case ResultWaitStatus.resultRaidBossIni:
					nextResultWaitStatus = ResultWaitStatus.resultRaidBossRun;
					   break;
				
				case ResultWaitStatus.finish:
					callback();
					yield break;
			}
			currentResultWaitStatus = nextResultWaitStatus;

			// Ticks every coroutine_interval seconds, which is 0.1 by the constructor default.
			yield return new WaitForSeconds(battleResultSetting.coroutine_interval);
		}
	}

	public void changeState_readyRun()
	{
		nextResultWaitStatus = ResultWaitStatus.readyRun;
	}

	public void changeState_resultPouseIni()
	{
		nextResultWaitStatus = ResultWaitStatus.resultPouseIni;
	}

	public void changeState_resultPouseEnd()
	{
		nextResultWaitStatus = ResultWaitStatus.resultPouseEnd;
	}

	public void changeState_resultWindowIni()
	{
		nextResultWaitStatus = ResultWaitStatus.resultWindowIni;
	}

	public void changeState_resultWindowEnd()
	{
		nextResultWaitStatus = ResultWaitStatus.resultWindowEnd;
	}

	public void changeState_resultFriendIni()
	{
		nextResultWaitStatus = ResultWaitStatus.resultFriendIni;
	}

	public void changeState_resultFriendEnd()
	{
		nextResultWaitStatus = ResultWaitStatus.resultFriendEnd;
	}

	public void changeState_resultRaidBossIni()
	{
		nextResultWaitStatus = ResultWaitStatus.resultRaidBossIni;
	}

	public void changeState_resultRaidBossEnd()
	{
		nextResultWaitStatus = ResultWaitStatus.resultRaidBossEnd;
	}
	
	public void changeState_resultEnd()
	{
		nextResultWaitStatus = ResultWaitStatus.finish;
	}
}

[System.Serializable]
public class BattleResultSetting {
	public float coroutine_interval;
	public float resultPouseIni_waittime;
	public float resultwindow_calltime;
	public float resultNextWaitTime;
	public string ui_menu;
	public System.Collections.Generic.List<BattleResultSetting.resultTransform> resultTransforms;

	[System.Serializable]
	public class resultTransform{
		public Vector3 pos;
		public Vector3 rotate;
	}

	/// <summary>
	/// Default timings in seconds and the path of the battle UI that ready hides, found under the
	/// QuestMainMenu transform.
	/// </summary>
	public BattleResultSetting (){
		this.coroutine_interval     = 0.1f;
		this.resultPouseIni_waittime = 0.8f;
		this.resultwindow_calltime  = 3.5f;
		this.resultNextWaitTime     = 3f;
		this.ui_menu                = "UILayer/Panel/UI_layout_battle_swipe";
		// Four points on the diagonals around the origin; with Unity's yaw about Y, each rotation
		// faces along its own diagonal, away from the origin, 90 degrees apart from the next.
		this.resultTransforms       = new System.Collections.Generic.List<BattleResultSetting.resultTransform>{
			new BattleResultSetting.resultTransform(){ pos = new Vector3( 1, 0, 1), rotate = new Vector3(0, 45, 0)},
			new BattleResultSetting.resultTransform(){ pos = new Vector3( 1, 0,-1), rotate = new Vector3(0, 135, 0)},
			new BattleResultSetting.resultTransform(){ pos = new Vector3(-1, 0,-1), rotate = new Vector3(0, 225, 0)},
			new BattleResultSetting.resultTransform(){ pos = new Vector3(-1, 0, 1), rotate = new Vector3(0, 315, 0)},
		};
	}
}

/// <summary>
/// Receives the messages callGameResultCoroutine sends; each private method is named after a
/// ResultWaitStatus member and is reached only by name, through SendMessage or Invoke.
/// </summary>
public class BattleTurnCoroutineActions : MonoBehaviour {

	/// <summary>
	/// Sets readyRun at once so the loop idles, hides the icon menu and the battle UI, and
	/// deactivates enemies and dead characters, skipping null entries. After
	/// resultPouseIni_waittime it moves on to resultPouseIni.
	/// </summary>
	private void ready(){
		BattleTurnController.instance.changeState_readyRun();

		GameObject hidemenu = ParameterQuestIconInstance.getInstance().gameObject;
		hidemenu.gameObject.SetActive(false);
		var ui_menu = LocationEntityBase<QuestMainMenu>.getInstance ().transform.Find (BattleTurnController.battleResultSetting.ui_menu);
		ui_menu.gameObject.SetActive(false);

		if (ObjectEnemy.GetCharacters() != null && 0 < ObjectEnemy.GetCharacters().Length) {
			foreach (var enemy in ObjectEnemy.GetCharacters()) {
				if(enemy==null){
					continue;
				}
				enemy.SetActive(false);
			}
		}
		var deadchara = ObjectCharacterBase.GetDeadCharacters();
		if (deadchara != null && 0 < deadchara.Length) {
			foreach (var chara in deadchara) {
				if(chara==null){
					continue;
				}
				chara.SetActive(false);
			}
		}
		BackGroundFrame.additive_state = new LLState_QuestResult ();
		gameObject.AddComponent<Timer>().WaitForCallback(BattleTurnController.battleResultSetting.resultPouseIni_waittime
					, BattleTurnController.instance.changeState_resultPouseIni);
	}
	
	/// <summary>
	/// Idle state; the loop waits here for the timer started in ready.
	/// </summary>
	private void readyRun(){
	}

	/// <summary>
	/// Plays the victory pose once, then its loop after the pose's length, and moves the camera to
	/// the result view.
	/// </summary>
	private void resultPouseIni(){
		Debug.Log("Play Victory Camera -------------------------------------------------------");
		var target = FieldInterface.TargetPlayer;
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
		core.ChangeHideStatus(true, false);
		core.ChangeEffectHideStatus(false, true);
		core.ChangeGaugeHideStatus(false);
		float time = core.AnimationPlay(core.motion_setting.gutspose, false);
		core.setWeapon(core.character_setting.weapon_guts);
		core.gameObject.AddComponent<Timer>().WaitForCallback(time, ()=>{
			core.AnimationPlay(core.motion_setting.gutspose_loop, false);
		});

		new CameraEntity_TargetTelegram ()
			.Set (CameraEntity_Default.CameraOrder.result_victory.ToString (), target, true, false);
		Debug.Log("Camera target is {0} ***************************************", target.name);


		// Runs after resultwindow_calltime. In battle viewer mode it returns to the title and does
		// not advance the result state. Otherwise it moves to resultPouseEnd and queues a quest
		// check state, which is given the action that starts the victory sequence.
		System.Action resultaction = () => {
			// これだと考えられる死功が切れる
			SystemBase<ChainController>.Instance.ClearChain();

			if (LocationEntityBase<Quest>.getInstance().questtelegram.isBattleViewer){
				ResumeGame.Event_SaveGame_Delete();
				Singleton<QueboxCollection>.ClearInstance ();
				BackGroundFrame.next_state = new LLState_BootFrame (true);
				Debug.Log("* Return to Title *");
			} else {
				Debug.Log ("* call resultPouseIni.callback ");
				BattleTurnController.instance.changeState_resultPouseEnd();

				System.Action sendAction = () => {
					Debug.Log ("* call resultPouseIni.callback.sendAction ");
					APEvent_QuestMainMenu.CreateVSequenceResume();
					ResumeGame.Event_SaveGame_Delete();
					StartCoroutine(SystemBase<VictoryController>.Instance.VictoryCoroutine());
					SystemBase<AudioManager2>.Instance.ReqBGM("bgm_Battle_Win_v1", false);
				};
				BackGroundFrame.additive_state = new LLState_QuestCheck (LocationEntityBase<Quest>.getInstance (),sendAction);
			}
		};

		gameObject.AddComponent<Timer>().WaitForCallback (BattleTurnController.battleResultSetting.resultwindow_calltime, resultaction);
	}

	private void resultPouseRun(){
	}

	/// <summary>
	/// Empty, so the loop idles in resultPouseEnd until changeState_resultWindowIni is called.
	/// </summary>
	private void resultPouseEnd()
	{
	}

	//クエスト終了時の評価や報酬
	private void resultWindowIni(){
		// Loads the result window; the loop then idles in resultWindowRun until
		// changeState_resultWindowEnd is called.
		APEvent_QuestResult.getInstance().LoadResultWindow();
	}

	private void resultWindowRun(){
	}

	private void resultWindowEnd()
	{
		// Moves on to the friend invite stage.
		BattleTurnController.instance.changeState_resultFriendIni();
	}

	//フレンド招待
	private void resultFriendIni()
	{
		Debug.LogWarning ("call resultFriendIni ");
		// Shows the invite only for a helper that allows friend requests; otherwise it takes the
		// decline path after 0.01 seconds through Invoke by method name.
		if (APEvent_QuestResult.getInstance().isHelper() && APEvent_QuestResult.getInstance().getHelper().enableRequestFriend) {
			APEvent_QuestResult.getInstance ().LoadFrinedInvite ();
		} else {
			Invoke ("toEvent_Select_FriendNo", 0.01f);
		}
	}
	private void resultFriendRun()
	{
	}
	
	private void resultFriendEnd()
	{
		// Raid boss quests get the raid boss window next; all others go straight to finish.
		if (APEvent_QuestResult.getInstance().isRaidBoss()) {
			BattleTurnController.instance.changeState_resultRaidBossIni();
		} else {
			BattleTurnController.instance.changeState_resultEnd();
		}
	}


	//レアドロ報酬登場
	private void resultRaidBossIni()
	{
		Debug.Log ("call RaidBossIni ***********************************************");
		APEvent_QuestResult.getInstance().LoadRaidBossWindow();
	}
	private void resultRaidBossRun(){
	}

	private void resultRaidBossEnd()
	{
		BattleTurnController.instance.changeState_resultEnd();
	}


	void toEvent_Select_FriendNo()
	{
		APEvent_QuestResult.getInstance ().Event_Select_FriendNo ();
	}

	/// <summary>
	/// Runs before the coroutine calls its callback and ends.
	/// </summary>
	private void finish()
	{
		APEvent_QuestMainMenu.BackToHome(true, true, false);
	}
}
