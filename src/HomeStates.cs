/*
 * Defines the states of a location-loading state machine for account creation, login, errors, the
 * opening, and quests. Each LLState_ class wraps a location type through LLState_Base. Several of
 * them add work to the inherited callback before calling base.Execute. Moves between screens
 * happen by assigning BackGroundFrame.next_state or BackGroundFrame.additive_state.
 * LLState_LoginCheck picks the next step after a login attempt, and LLState_Quest loads the Quest
 * location, its asset bundles, QuestMainMenu and QuestStatus in nested callbacks.
 * QuestCheckTelegram carries the quest's parameters, and OnBackButton overrides decide per screen
 * what the back key does.
 */
using UnityEngine;
using System.Linq;

/**
 * 
 *  ************************************* 新アカウント作成 ******************************************* 
 *  
 */
public class LLState_FixCreateAccount : LLState_Base<FixCreateAccount>
{
	public LLState_FixCreateAccount() : base() {}

	public override void Close ()
	{
		base.Close ();
	}
	public override void Execute ()
	{
		// Uses delegate combination, so any handlers already on callback still run, followed by
		// LLState_CreateAccount.OnSuccessed; this is added before base.Execute is called.
		callback = callback + delegate() {
			LLState_CreateAccount.OnSuccessed();
		};
		base.Execute ();
	}
}

/**
 *  ログインパラム情報受付から▼ のシーケンス
 */
public class LLState_LoginCheck : LLState_Base<LoginCheck>
{
	/// <summary>
	/// When true, Execute shows neither the loading indicator nor tips, and a logged-in,
	/// non-tutorial result calls execute_action directly, ignoring mProcessMode.
	/// </summary>
	public bool useRelogin ;
	public ProcessMode mProcessMode ;
	/// <summary>
	/// Optional. When it is set and the account is in tutorial, it runs instead of execute_action
	/// after a successful login.
	/// </summary>
	public System.Action step_tutorial ;
	/// <summary>
	/// Starts as step_execute. Execute may append a loading-off handler, so it can hold several
	/// delegates, which run in the order they were added.
	/// </summary>
	public System.Action execute_action ;

	public LLState_LoginCheck(ProcessMode mode = ProcessMode.None) : base() {
		execute_action = step_execute;
		mProcessMode = mode;
	}
	/// <summary>
	/// This constructor leaves mProcessMode at None.
	/// </summary>
	public LLState_LoginCheck(bool relogin) : base() {
		execute_action = step_execute;
		useRelogin = relogin;
	}

	public enum ProcessMode : int {
		None = 0		,
		AssetBundleWaiting		, // bundle待ちだけしたいとき
		need_login		, 	// ログインもしたいとき
	}
	
	public static string tipskey = "LLState_LoginCheck.tipskey";
	public override void Execute ()
	{
		Debug.Log ( "LLState_LoginCheck.Execute" );

		// The same key is passed to every isLoading(true/false) call in this method, so each
		// branch below can turn off the indicator turned on here.
		string loginhundle = "bootframe.loginhundle";
		if (!useRelogin)
		{
			Debug.Log ( "LLState_LoginCheck.Execute  ...!useRelogin" );

			LoadBase.isLoading ( true , loginhundle );
			// Appended after step_execute, so the indicator goes off only once the next state has
			// been queued.
			execute_action += delegate () {
				Debug.Log ( "LLState_LoginCheck.Execute  ...execute_action" );
				LoadBase.isLoading ( false , loginhundle );
			};
			
			// Only a step_tutorial already set before Execute gets the loading-off handler.
			if (step_tutorial != null)
			{
				step_tutorial += delegate () {
					LoadBase.isLoading ( false , loginhundle );
				};
			}
		}
		
		// Tips are shown only on a first login outside tutorial; step_execute later clears them
		// unless the next state is the Lobby.
		if (!useRelogin &&
		    !Account.IsTutorial)
		{
			LoadBase.isLoadingTips ( true , tipskey , TipsData.typeCode.login );
		}
		
		callback = callback + delegate() {

			// Branches are checked in order: tutorial with step_tutorial, relogin, need_login,
			// AssetBundleWaiting, the GetTutorialClear flag, and otherwise a direct
			// execute_action.
			if(Account.isLogin ) {
				if (Account.IsTutorial &&
				    step_tutorial != null)
				{
					step_tutorial();
				}
				else 
				{
					if (useRelogin)
					{
						execute_action();
					}
					else
					if (mProcessMode == ProcessMode.need_login)
					{
						// Home立ち上げから入った場合も、initialized=falseにしてbootしたい
						BackGroundFrame.additive_state = new LLState_AssetBundleWaiting (
							delegate() {
								// In need_login mode, asset bundle waiting finishes first, then
								// ExecLoadBootLocation, and only its callback runs execute_action.
								LLState_BootFrame.ExecLoadBootLocation( delegate(){
									execute_action();
								});
							} ,
							null,false
						);
						//つまり、loginだけして、アカウント作成→ロビーのイベントadditiveでは、このフローはない。
					}
					else
					if (mProcessMode == ProcessMode.AssetBundleWaiting)
					{
						BackGroundFrame.additive_state = new LLState_AssetBundleWaiting ( execute_action ,null,false); // 処理開始
					}
					else
					if (Account.GetTutorialClear)
					{
						Debug.Log ( " ********************** Account.GetTutorialClear : {0} **********************",Account.GetTutorialClear );

						// The flag is cleared before the wait is scheduled, so the next login
						// check with the same settings goes straight to execute_action.
						Account.GetTutorialClear = false;
						BackGroundFrame.additive_state = new LLState_AssetBundleWaiting ( execute_action ,null,false);
					}
					else 
					{
						execute_action();
					}
				}
			} else if (ILoadJsonUserNlib<JsonData_LoginCheckparams,LoginCheckparams>.GetInstance () != null && 
			           ILoadJsonUserNlib<JsonData_LoginCheckparams,LoginCheckparams>.GetInstance ().RecoverActions.Contains(LoadRecoverActions.ActionType.toMaintenance))
			{
				//メンテ中今回はしかたなく
				Debug.Log ( "from LLState_LoginCheck.Execute  ... else toMaintenance" );
				// In maintenance only the loading indicator is hidden; no state change is made
				// here.
				LoadBase.isLoading ( false , loginhundle );
			} else {
				//　認証エラー
				Debug.Log ( "from LLState_LoginCheck.Execute  ... else" );
				// Login failed: an existing account replaces the current state with
				// LLState_LoginError, while no account adds LLState_CreateAccount as an additive
				// state.
				if (Account.isAccount)
				{
					Debug.LogWarning ( "LLState_LoginCheck, !isLogin & isAccount ...jump to LLState_LoginError" );

					BackGroundFrame.next_state = new LLState_LoginError();
					LoadBase.isLoading ( false , loginhundle );
				}
				else
				{
					BackGroundFrame.additive_state = new LLState_CreateAccount();
					LoadBase.isLoading ( false , loginhundle );
				}
			}

		};
		base.Execute ();
	}

	/// <summary>
	/// Invokes cb at once on the caller's thread, with no other work.
	/// </summary>
	public static void execute_locationAction ( System.Action cb ){
		cb ();
	}
	
	/// <summary>
	/// Built once and shared by all instances. Because it reads the next_state property on each
	/// call, every run creates new state objects.
	/// </summary>
	static System.Action state_cache ;
	static void step_execute ()
	{
		if ( state_cache == null)
		{
			state_cache = delegate() {
				
				// LLState_VSequence receives this class's type and the chosen target. If it
				// reports isEvent, the sequence is queued in place of the target.
				LLState_VSequence state = new LLState_VSequence ( typeof ( LLState_LoginCheck ) , next_state );
				// Tips stay on screen only when heading to the Lobby.
				if ( typeof(LLState_Lobby) != next_state.GetType ()){
					LoadBase.isLoadingTipsClear ();
				}
				
				if ( state.isEvent ){
					BackGroundFrame.next_state = state;
				} else {
					BackGroundFrame.next_state = next_state;
				}
			};
		}
		state_cache ();
	}
	
	/// <summary>
	/// A tutorial account goes to LLState_Opening. Otherwise isJumpToTitle() false gives
	/// LLState_Lobby, and true gives LLState_LoginBonus.
	/// </summary>
	static ILocationLoaderOnState next_state
	{
		get 
		{
			ILocationLoaderOnState ret;
			if (Account.IsTutorial)
			{
				ret = new LLState_Opening();
			}
			else
			if ( !ParameterUserProfile.isJumpToTitle() )
			{
				ret =  new LLState_Lobby ( );
			}
			else
			{
				ret =  new LLState_LoginBonus ( );
			}
			return ret;
		}
	}
	public override void OnBackButton ()
	{
		// While the agreement UI is active, back does nothing. Otherwise the boot frame restarts
		// with LLState_BootFrame(true).
		if (AgreementController.getInstance().gameObject.activeInHierarchy)
		{
			// Agreement表示中にここに来ていたらApplicationスタートへ返却しないため
			Debug.Log ( "LLState_LoginCheck.OnBackButton. activeInHierarchy..." );

			return;
		}
		BackGroundFrame.next_state = new LLState_BootFrame(true);
	}
}

/**
 *  Error発生時はここで
 */
public class LLState_LoginError : LLState_Base<ErrorLocation>
{

	/// <summary>
	/// Defaults to LOGINERROR and is passed to createDialog once loading calls back.
	/// </summary>
	public Viewtype view_type = Viewtype.LOGINERROR;

	public enum Viewtype : int {
		LOGINERROR			,
		NETWORKERROR			,
		NETWORKERROR_NOTFOUNDWIFI			,
		BACKUPID_NOTFOUND			,
	}

	public LLState_LoginError() : base()
	{
	}

	public LLState_LoginError( Viewtype type) : base()
	{
		view_type = type;
	}

	public override void Execute ()
	{
		callback = callback + delegate() {
			LocationEntityBase<ErrorLocation>.getInstance().createDialog(view_type);
		};
		base.Execute ();
	}
}


public class LLState_Takeover : LLState_Base<Takeover>
{
	public LLState_Takeover() : base()
	{}
}

public class LLState_Opening : LLState_Base<Opening>
{
	//Prologueスキップ
	public System.Action OnMovieFinished = delegate() {
		
		// Destroys the movie object and clears PrefabCollection, then starts the tutorial battle
		// through FreeBattle using the ids in tutorialUserData.
		GameObject.Destroy ( LocationEntityBase<Opening>.getInstance().playMovieData.args.gameObject );
		
		PrefabCollection.getInstance().AllClear();
		
		// 第一部第一章(tutorial)
		LLState_QuestCheck.FreeBattle( DevelopPlayerSettings.instance.tutorialUserData.mapId, DevelopPlayerSettings.instance.tutorialUserData.partId, DevelopPlayerSettings.instance.tutorialUserData.questId, DevelopPlayerSettings.instance.tutorialUserData.questLevel,
		                               DevelopPlayerSettings.instance.tutorialUserData.inventoryIds );
	};
	
	public LLState_Opening() : base()
	{}
	
	public override void Execute()
	{
		base.Execute ();
	}
	
	
	public override void OnBackButton ()
	{
		Debug.LogWarning ( "LLState_Opening.OnBackButton" );
	
		// Four cases: the entity not yet created, or no checkAction running, shows the skip
		// button, whose handler calls the current state's OnBackButton again. A running prologue
		// is ended. Otherwise the check coroutine is stopped and the movie callback is called by
		// hand.
		if (LocationEntityBase<Opening>.getInstance() == null)
		{
			Debug.LogWarning ( "OnBackButton ...now initializeing"  );
			SkipButtonController.SetActive ( true , delegate() {
				LocationEntityBase<BackGroundFrame>.getInstance().state.OnBackButton();
			});
		}
		else if (!LocationEntityBase<Opening>.getInstance().isPrologueEnd)
		{
			Debug.LogWarning ( "OnBackButton ...not isPrologueEnd");
			LocationEntityBase<Opening>.getInstance().prologueEnd();
		} else if (LocationEntityBase<Opening>.getInstance().checkAction == null)
		{
			Debug.LogWarning ( "OnBackButton ...checkAction == null" );
			SkipButtonController.SetActive ( true , delegate() {
				LocationEntityBase<BackGroundFrame>.getInstance().state.OnBackButton();
			});
		} else 
		{
			Debug.LogWarning ( "OnBackButton ... movie end" );

			//ムービーが終了したのにまだコンパクト表示において、OnMovieFinishedが動かないので。
			LocationEntityBase<Opening>.getInstance().StopCoroutine( LocationEntityBase<Opening>.getInstance().checkAction );
			LocationEntityBase<Opening>.getInstance().playMovieData.callback();
		}
	}
}





[System.Serializable]
public class QuestCheckTelegram
{
	public int mapid;
	public int partid;
	public int questid;

	/// <summary>
	/// Starts at 1, as does waveturnCount.
	/// </summary>
	public int turnCount = 1;

	public int type; 

	[System.Xml.Serialization.XmlIgnoreAttribute]
	public Utility.CryptInt coinCount = new Utility.CryptInt(0);

	public int deck_id;

	public bool onclear;
	public QuestCooper helper;
	public int coinCount_org;
	public int passingCount = 0;
	public int quest_level = 0;

	public QuestStartResult QuestStartResultData = new QuestStartResult();

	public TreasureBox TreasureBoxList = new TreasureBox();
	//Questへ送る情報
	public ChallengeQuest ChallengeQuestData = new ChallengeQuest();
	public QuestchallengeStatus challenge = new QuestchallengeStatus();
	
	public int wavebosscount; 
	public int wavebossdead = 0;
	public int waveturnCount = 1; 
	
	public bool isBattleViewer = false;
	
	public string selectCharacterName = null; // こいつがnullの場合、他人が出撃して問題ないもの. nullじゃなければ、自分のみ

	public int[] freeDeck;
	
	public string unique_id;
	public int use_point;
	public int boss_damage_org;
	[System.Xml.Serialization.XmlIgnoreAttribute]
	public Utility.CryptInt boss_damage = new Utility.CryptInt(0);

	[System.Xml.Serialization.XmlIgnoreAttribute]
	public UserProfile mProfileLevelUpBefore;

	//フリーデッキだったら
	public bool isAllCharacter
	{
		get
		{
			// True when freeDeck is empty; freeDeck must be non-null before this is read.
			return (freeDeck.Length == 0);
		}
	}

	public override string ToString ()
	{
		// For example, mapid 1, partid 2, questid 3 and type 0 give "1-2-3 (type: 0)".
		return string.Format ("{0}-{1}-{2} (type: {3})" , mapid,partid,questid,type);
	}

}

/**
 *  クエスト画面（ここがメインコンテンツ）
 */
public class LLState_Quest : LLState_Base<Quest>
{
	public QuestCheckTelegram questtelegram;
	public Savedata_QuestMainMenu resumetelegram;
	public static string loadingkey = "LLState_Quest.Execute";
	private static LLState_Quest instance;
	public bool isCharacterBundleLoaded;
	public bool isAssetBundleLoaded;
	
	/// <summary>
	/// Only in tutorial. A resume save is preferred and supplies its current wave, while a fresh
	/// telegram counts as wave 1. Only quest "1-1-1" (map-part-quest) sets up the battle player
	/// guide.
	/// </summary>
	public void checkTutorialResume () {
		if ( !Account.IsTutorial ) return;
	
		string quest = null;
		int wavecurrent = 0;
		if (resumetelegram != null &&
		    resumetelegram.quest != null)
		{
			quest = resumetelegram.quest.mapid + "-" + resumetelegram.quest.partid + "-" + resumetelegram.quest.questid;
			wavecurrent = resumetelegram.wave.current;
		}
		else if (  questtelegram != null )
		{
			quest =  questtelegram.mapid + "-" +  questtelegram.partid + "-" + questtelegram.questid;
			wavecurrent = 1;
		}
		else
		{
			return;
		}
		if (quest != "1-1-1")return;
		
		// 第１章
		APEvent_PlayerGuide.SetBattleTutorialPlayerGuide ( wavecurrent );
	}

	public LLState_Quest(QuestCheckTelegram telegram) : base()
	{
		questtelegram = telegram;
	}
	
	public LLState_Quest(Savedata_QuestMainMenu save) : base()
	{
		questtelegram = save.quest;
		resumetelegram = save;
	}
	

	/// <summary>
	/// All four objects must exist and report ready. Any null or unready one returns false, so
	/// callers can poll this every frame until it turns true.
	/// </summary>
	public bool isProgressFinishAll()
	{
		if ( LocationEntityBase<Quest>.getInstance() == null    ||   ! LocationEntityBase<Quest>.getInstance().isProgressFinish )
    		{return false;}

		if ( LocationEntityBase<QuestMainMenu>.getInstance() == null    ||   ! LocationEntityBase<QuestMainMenu>.getInstance().isProgressFinish ) // Unitを作っているので、フレーム同期が大切
    		{return false;}

		if ( LocationEntityBase<QuestStatus>.getInstance() == null    ||   ! LocationEntityBase<QuestStatus>.getInstance().isProgressFinish ) // Unitを作っているので、フレーム同期が大切
			{return false;}
		
		// バトル開始直後だと、どっかのforeachしか出来ない (生存がわかった状態がいいから、１フレーム待とう。fixableとか)
		if ( BattleTurnController.GetInstance() == null   ||   ! BattleTurnController.GetInstance().WaitstatusIsReady ) // Unitを作っているので、フレーム同期が大切
    		{return false;}
		
		return true;
	}
	
	/// <summary>
	/// After base.Close, the sub-locations are cleared and the battle objects reset, and leftover
	/// start-message roots are destroyed so they do not survive into the next screen.
	/// </summary>
	public override void Close ()
	{
		base.Close ();
		
		LocationEntityBase<QuestMainMenu>.ClearLocation ();
		LocationEntityBase<QuestStatus>.ClearLocation ();
		ResetGame ();
		GameObject.Destroy ( BattleStartMessageController<BattleStartMessageChallengeController>.root ); // 残ったら先に消す
		GameObject.Destroy ( BattleStartMessageController<BattleStartMessageTargetController>.root ); // 残ったら先に消す
	}

	public override void ExecutePreAction ()
	{
		base.ExecutePreAction ();

		LoadJsons_SceneRenderSettings.Set( SceneRenderSettings.keys.battle );
		AssetBundleDLFromXML.instance.ifOnetimeToUnload = false;
	}

	public override void Execute ()
	{
		LoadBase.isLoading ( true , loadingkey );
		if (Account.IsTutorial)
		{
			LoadBase.isLoadingTips ( true , loadingkey, TipsData.typeCode.tutorial );		
		}
		else 
		{
			//チュートリアルの場合はボス戦でもスキップする
			BattleStartMessage_Staticfunction.ShowChallenge ( questtelegram );
		}
		// Battle-object state is reset before the QuestStart save point is stored and before the
		// location load begins.
		ResetGame ();

		ResumeGame.Event_SaveGame_Store ( ResumeGame.SavePoint.QuestStart );

		checkTutorialResume();

		//　違う時もあるので、LoadedActionに一応入れている
		System.Action onload_additive = delegate() {
			
			Debug.Log ( "quest .OnLoaded  ...{0}-{1}-{2}" , questtelegram.mapid , questtelegram.partid , questtelegram.questid );
			SaveGame save = LocationDefault<BackGroundFrame>.getSaveInstance();
			Savedata_OtherSettings settings = save.Read<Savedata_OtherSettings> ();

			// Missing settings are replaced by defaults and stored back, so later reads find a
			// saved entry.
			if (settings == null)
			{
				settings = new Savedata_OtherSettings();
			}
			
			save.Store<Savedata_OtherSettings> ( settings );

			ParticleController.EffectOn( settings.effect_priority );
			ObjectPlayer.ChangeDispNameMode ( settings.is_disp_name );
		};

		// Once Quest has loaded, onload_additive is hooked to the entity's OnLoaded and
		// StartQuestMainMenu begins. location_hundler is used right after this returns.
		location_hundler = LocationEntityBase<Quest>.LoadLocation<LoadXmls_Questsetting>(delegate() {
			
			LocationEntityBase<Quest>.getInstance().OnLoaded += onload_additive;
			StartQuestMainMenu();
		} );

			
		location_instance = location_hundler.gameObject;

		// The Quest entity is given this state right after LoadLocation returns.
		LocationEntityBase<Quest>.getInstance().state = this;
		
	}

	/// <summary>
	/// True only when the static instance exists and both its asset bundle and character loading
	/// flags are set.
	/// </summary>
	public static bool isAllBundleLoaded{
		get {
			return instance != null && instance.isAssetBundleLoaded && instance.isCharacterBundleLoaded;
		}
	}


	/// <summary>
	/// Two tracks run side by side. One downloads the bundles listed for the quest (or the
	/// tutorial), then loads QuestMainMenu and then QuestStatus. The other is a coroutine on the
	/// Quest entity that waits for character loading. Each track sets its own flag when done.
	/// </summary>
	private void StartQuestMainMenu ()
	{

		string[] symbols;
		if (Account.IsTutorial)
		{
			symbols = AssetBundleDLFromXML.getAssetOnQuest_Tutorial ().Select ( c => c.name).ToArray ();
		}
		else
		{
			symbols = AssetBundleDLFromXML.getAssetOnQuest ().Select ( c => c.name).ToArray ();
		}
		AssetBundleDLFromXML.LoadFromKeys ( symbols , delegate() {

			isAssetBundleLoaded = true;
			LocationEntityBase<QuestMainMenu>.LoadLocation (delegate() {

				LocationEntityBase<QuestStatus>.LoadLocation (delegate() {
					
					//ここで開かせる
				});
				
			});
			
		}, true, true);
				
		LocationEntityBase<Quest>.getInstance().StartCoroutine ( 
		    APEvent_QuestMainMenu.waitCharacterLoad(
				delegate() {
					isCharacterBundleLoaded = true;
				}
		) );

	}
	
	private void ResetGame ()
	{
		APEvent_QuestMainMenu.Reset();
		ObjectCharacterTemp.Reset();
		ObjectCharacterBase.ResetAllCharacters ();
		ObjectGimmick.ResetItems ();
		ObjectPlayer.ResetAllPlayerList ();

		//Gimmickをリストからそのも読み込ませなかったのでマーカーリストの中身の削除を入れること
		if (SystemBase<ScreenMarkerController>.Instance != null) {
			SystemBase<ScreenMarkerController>.Instance.ResetMarkerInfo();	
		}
		Labeling.Reset ();

	}

	//バトルスタートメッセージ表示中・バトル一時停止中警告文表示中バトル一時停止中・表示中はOnBackButton()処理を止める
	//アイテム使用届書き表示中処理を抑制する
	//ダイアログ出現中はバトルを一時停止出来ないようにしてOnBackButton()処理を止める
	public override void OnBackButton ()
	{
		// Back is ignored unless the battle UI exists, a battle is running with field input on and
		// no drag in progress. It is also ignored while settings or the continue dialog are open.
		if (LocationEntityBase<QuestMainMenu>.getInstance() == null || FieldInterface.getInstance() == null)
		{
			return;
		}
		if (!LocationEntityBase<QuestMainMenu>.getInstance().isBattle || !LocationEntityBase<QuestMainMenu>.getInstance().fieldInput || FieldInterface.getInstance().isDraging != null)
		{
			return;
		}

		if(LocationEntityBase<Lobby_OtherSettings>.getInstance() != null)
		{
			return;
		}

		if (SystemBase<ContinueDialogController>.Instance != null) {
			if (SystemBase<ContinueDialogController>.Instance.IsOpenMainWindow ()) {
				return;
			}
		}

		if(SystemBase<SkillDialogController>.Instance != null)
		{
			// An open or in-use skill dialog is closed instead of pausing.
			if(SystemBase<SkillDialogController>.Instance.use_skill == true || SystemBase<SkillDialogController>.Instance.is_call == true)
			{
				APEvent_QuestMainMenu.Event_SkillDialog_Close_Static ();
				return;
			}			
		}

		// Tutorial battles never pause on back; in every other case that reaches the end, the
		// pause button event fires.
		if ( Account.IsTutorial )
		{
			return;
		}
		
		

		APEvent_QuestMainMenu.StaticEvent_Button_Pause();
	}
}
