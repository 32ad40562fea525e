/*
 * Keeps tutorial progress, login account parameters and the leader model in a lazily created
 * SaveGame, behind static members. A single component, found on demand or attached to the
 * BackGroundFrame object, holds the in-memory session and flags that take precedence over stored
 * data. Param merges the stored LoginCheckparams with that session. Tutorial and account methods
 * each read a record from the save, change it, and store it back; a change to a read record
 * persists only through Store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チュートリアルの進行状況やプレイヤーデータ管理。
/// </summary>
public class Account : MonoBehaviour {
	/// <summary>
	/// Set by Awake and cleared by OnDestroy; the instance getter re-creates it when it is missing.
	/// </summary>
	private static Account _instance;
	[SerializeField]
	private LoginSessionParams session;
	[SerializeField]
	private LoginCheckparams savedatalog;
	public List<LoginCheckparams> lastLoginCheckparams = new List<LoginCheckparams>();

	private static Account instance {
		get {
			// Unity's == also treats a destroyed component as null. When no BackGroundFrame exists
			// the getter returns null, so static callers test instance before using it.
			if ( (_instance == null)||(_instance.gameObject == null) ){
				if(null != LocationEntityBase<BackGroundFrame>.getInstance()){
					_instance = LocationEntityBase<BackGroundFrame>.getInstance().gameObject.AddComponent<Account>();
				}
			}
			return _instance; 
		}
	}
	private void Awake() { _instance = this; }
	private void OnDestroy() { _instance = null; }

	//----------------------------------
	//データ削除関係
	//----------------------------------
	private static SaveGame _saveInstance = null;
	//savedataへの操作を全て行うインスタンス
	//アクセサを通じて取得することでちゃんと生成して使ってくれます。
	private static SaveGame saveInstance{
		get{
			if(_saveInstance == null){
				// Created once on first access, keyed by the BackGroundFrame object's name and the
				// account setting from LoaderSetting, so a BackGroundFrame must exist at that
				// point.
				_saveInstance = new SaveGame(LocationEntityBase<BackGroundFrame>.getInstance().name, LoaderSetting.instance.SAVEGAME_ACCOUNT);
			}
			return _saveInstance;
		}

	}

	
	/// <summary>
	/// 全情報消去
	/// </summary>
	public static void DeleteAll(){
		saveInstance.DeleteAll();
	}
	[ContextMenu("savedata DeleteAll")]
	void _DeleteAll(){
		DeleteAll();
	}


	//----------------------------------
	//チュートリアル関係
	//----------------------------------
	public static TutorialLog getTutorial{ get{ return saveInstance.Read<TutorialLog>() ?? new TutorialLog(); } }
	/// <summary>
	/// チュートリアルを終了したように記録する。
	/// </summary>
	public static void FinishTutorial(bool initgame = false){
		// The in-memory flag makes IsTutorial report false right away, independent of the stored
		// record.
		if (instance) {
			instance.setFinishTutorial = true;
		}
		var i = getTutorial;
		i.isFinish = true;
		saveInstance.Store(i);
		// The finish flag is stored before LoadJsons_InitGame is attached to the BackGroundFrame
		// object.
		if (initgame){
			LocationEntityBase<BackGroundFrame>.getInstance().gameObject.AddComponent<LoadJsons_InitGame>();
		}
	}

	/// <summary>
	/// チュートリアルを終了したように記録し、ゲーム開始処理を記録する。
	/// </summary>
	public static void InitGame(){
		FinishTutorial(true);
	}

	public enum tutorialstep{
		StartTutorial,
		MoviePlay,
		MovieEnd,
		Adv101101,
		FinishTutorial,
	}

	/// <summary>
	/// チュートリアルの進行状況を記録する。
	/// </summary>
	public static void UpdateTutorial(int num) {
		var i = getTutorial;
		i.lastId = num;
		saveInstance.Store(i);
	}
	public static void AddTutorialStep(tutorialstep step) {
		if (step == tutorialstep.FinishTutorial) {
			var tuto = getTutorial;
			tuto.Step = 9999; //ありえない値。分かり易いように。
			Debug.Log("Save TutorialStep : {0}",tuto.Step);
		}
		AddTutorialStep(step.ToString());
	}
	public static void AddTutorialStep(string aCode) {
		var tuto = getTutorial;
		// Step grows on every call, but a repeated code is not added again: calling with
		// "MoviePlay" twice raises Step by 2, leaves one Codes entry and sends the log twice.
		tuto.Step++;
		Debug.Log("Save TutorialStep : {0}",tuto.Step);
		if (null == tuto.Codes) {
			tuto.Codes = new List<string>();
		}
		if(!tuto.Codes.Contains(aCode))
			tuto.Codes.Add(aCode);
		saveInstance.Store(tuto);
		Logger.GetInstance().SendLog(LoaderSetting.LoggerType.TUTORIAL,aCode);
	}

	public static void SetDecideCharID(int ID) {
		var tuto = getTutorial;
		tuto.DecideCharID = ID;
		Debug.Log("Save DecideCharID : {0}",tuto.DecideCharID);
		saveInstance.Store(tuto);
	}



	//----------------------------------
	//アカウント関係
	//----------------------------------
	/// <summary>
	/// 現在のアカウントパラメータ。
	/// </summary>
	public static LoginCheckparams Param {
		get {
			var it = (saveInstance.Read<LoginCheckparams>() ?? new LoginCheckparams() );
			// With no component, a blank session is joined, so only stored values contribute.
			return GetSession().JoinLoginCheckParams(it);
		}
	}
	public static LoginSessionParams GetSession() {
		// The fallback session is not kept, so writes to it are lost.
		if (instance != null && instance.session != null) {
			return instance.session;
		} else {
			return new LoginSessionParams();
		} 
	}

	/// <summary>
	/// 起動中のゲームを開いたままアカウント情報を変更する。
	/// アカウント情報を上書きしたりするため、通信中では使わないこと！
	/// </summary>
	public static void UpdateSession(LoginCheckparams to) {
		// Without a component the new parameters are not kept anywhere.
		if (instance != null) {
			if (instance.session == null)
				instance.session = new LoginSessionParams();
			instance.session.Set(to);
		}
		var tmp = Param;
	}


	public static void clearSession() {
		if (instance != null) {
			if (instance.session == null)
				instance.session = new LoginSessionParams();
			// Only the session key is blanked; the rest of the session stays.
			instance.session.session_key = string.Empty;
		}
		var tmp = Param;
	}


	/// <summary>
	/// 引数のアカウントパラメータで保存する。
	/// </summary>
	/// <param name="val"></param>
	public static void SaveAccount(LoginCheckparams val) {
		Debug.Log("<b><color=#00FF1E>SaveAccount</color></b>\n{0}",val.ToString());
		saveInstance.Store(val);
		var tmp = Param;
	}


	public static LoginCheckparams createTmp {
		get { return _createTmp; }
		set { _createTmp = value; }
	}
	/// <summary>
	/// Pending parameters for a new account; the parameterless SaveAccount stores them and then
	/// clears this field.
	/// </summary>
	private static LoginCheckparams _createTmp = null;

	public static bool isCreatedTmp {
		get {
			// An object without an app_id does not count as created.
			return createTmp != null && !string.IsNullOrEmpty(createTmp.app_id);
		}
	}
	
	[ContextMenu("isLogin")]
	void debug_isLogin() { Debug.Log("isLogin {0}",isLogin); }

	[ContextMenu("isAccount")]
	void debug_isAccount() { Debug.Log("isAccount {0}",isAccount); }

	[ContextMenu("isTutorial")]
	void debug_isTutorial() { Debug.Log("isTutorial {0}",IsTutorial); }
	public static bool IsTutorial { get {
			// The in-memory finish flag wins; otherwise the stored isFinish is inverted.
			return (instance && instance.setFinishTutorial) ? false : (!getTutorial.isFinish); } }
	public bool setFinishTutorial;

	public static bool isLogin{ get { return Param != null && !string.IsNullOrEmpty(Param.session_key); } }
	public static bool isAccount{ get { return Param != null && !string.IsNullOrEmpty(Param.gameuser_id ); } }

	//ユーザー情報だが・・・アカウント情報としてここに恒久的に保存
	public static bool isLeaderInventory(string name){
		var prof = saveInstance.Read<OwnerProfileLog>();
		// True only when a leader model was stored and its asset bundle name equals the given
		// name.
		return (prof != null && !string.IsNullOrEmpty(prof.LeaderModel) && MstMonster.getAssetBundleNameUtility(prof.LeaderModel).Equals(name));
	}
	public static void SaveOwnerProfile(UserProfile prof){
		var si = saveInstance;
		var thiz = new OwnerProfileLog();
		// An empty model is stored when there is no leader or no master data, so isLeaderInventory
		// then returns false.
		thiz.LeaderModel = (prof.inventoryLeader == null || prof.inventoryLeader.mst == null ) ? string.Empty : prof.inventoryLeader.mst.mdl_name;
		si.Store(thiz);
	}

	/// <summary>
	/// ログアウトしたときに記録していたアカウント情報を上書きする。
	/// ヌルが呼ばれてもログアウト時の情報を再記録するだけ。
	/// </summary>
	public static void Activate(LoginCheckparams to) {
		var tmp = Param;
		if (to != null) {
			//ログアウト時用に名前などは上書きして記録しておく。
			to.gameuser_id = tmp.gameuser_id; 
			to.app_id = tmp.app_id;
			to.password = tmp.password;
			to.user_token = tmp.user_token;
			UpdateSession(to);
		}
		// When the incoming parameters say the tutorial is done but local data still shows it
		// running, the tutorial is finished locally, the clear flag is raised and the parameters
		// are saved.
		if (to != null && !to.tutorial) {
			if (IsTutorial) {
				Debug.LogWarning("call Account.FinishTutorial from Activate @ {0}",to.tutorial);
				FinishTutorial();
				GetTutorialClear = true;
				to.tutorial = false;
				SaveAccount(to);
			}
		}
		Logger.Write(LoaderSetting.LoggerType.LOGIN, null);
	}

	public static bool GetTutorialClear {
		// Reads false and ignores writes when no component exists.
		get { return instance && instance._GetTutorialClear; }
		set { if(instance)instance._GetTutorialClear = value; }
	}
	[SerializeField]
	bool _GetTutorialClear;

	public static void SaveAccount() {
		// The pending parameters are stored before the field is reset, so isCreatedTmp is false
		// afterward.
		SaveAccount(createTmp);
		createTmp = null;
	}
}
