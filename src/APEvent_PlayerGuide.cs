/*
 * Runs paged player-guide overlays and tracks which guides are cleared, using static state shared
 * by every instance. OnPlayerGuide checks that a code is not cleared, locked or already running. A
 * coroutine on PlayerGuide.CorutineRoot then waits for loading and creates the guide prefab under
 * mRootObj, and ToXml_Find appends each page as it arrives. Touch2NextPage starts
 * coroutine_NextPage, which retires the front page and shows the next; after the last page,
 * guideEnd saves the clear flag, notifies the server and runs the end callback. isClear combines a
 * set of codes forced to replay, the profile's achieve states and the local save list, and the
 * tutorial helpers fill that set to resume part-way.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// プレイヤーガイドデータを管理するクラス
/// </summary>
class APEvent_PlayerGuide : AttachPrefabEvent_Base
{
	/// <summary>
	/// Count of pages appended by AddList since InitialList; it is also the suffix ToXml_Find gives
	/// each page's object name.
	/// </summary>
	public static int mMaxPage = 0;
	/// <summary>
	/// Counts page advances only. The page on screen is mObjList[0], because coroutine_NextPage
	/// removes the front entry on every step.
	/// </summary>
	public static int mCurrentPage = 0;
	public static List<GameObject> mObjList = null;
	/// <summary>
	/// Set by OnPlayerGuide and guideBegin, and cleared by guideEnd, a missing prefab, an empty
	/// page list or _destroyProc. While it is true, OnPlayerGuide refuses new codes.
	/// </summary>
	private static bool mIsMoving = false;
	/// <summary>
	/// Set by InterCheckFunc once the loader reports a page and cleared by guideBegin;
	/// Touch2NextPage ignores touches while it is false.
	/// </summary>
	private static bool mIsAddPage = false;
	private static LoadPrefabs mGuideReadPrefab = null;
	private static Action mEndAction = null;
	/// <summary>
	/// Set by ToXml_Find when a page label arrives; coroutine_NextPage clears it and waits for it
	/// to become true again.
	/// </summary>
	private static bool read2PushOk = false;
	/// <summary>
	/// Armed by InterCheckFunc. coroutine_NextPage only waits for the next page while this is set
	/// and the loader is still loading.
	/// </summary>
	private static bool readWaitFlag = false;
	public static bool _isExecLock = false;
	private static string mCurrentCode = null;
	/// <summary>
	/// Keeps page transitions from overlapping: Touch2NextPage sets it and coroutine_NextPage
	/// clears it when it finishes.
	/// </summary>
	private static bool mOnClickMove = false;
	/// <summary>
	/// isClear reports any code in this dictionary as not cleared, whatever is saved. The value is
	/// mResurrectionCodeCount at insertion, and that counter only grows.
	/// </summary>
	public static Dictionary<string,int> mResurrectionCodeDick = new Dictionary<string,int>();
	public static int mResurrectionCodeCount = 0;

	/// <summary>
	/// Written through mTutorialEntryNum, which accepts a value only while this is None.
	/// </summary>
	public static EntryNum _mTutorialEntryNum = EntryNum.None;						// [BattleTutorial・Enemy ] Tutorial Entry number

	/// <summary>
	/// Pairs a guide code with the tutorial step from which it must be replayed; an unset step
	/// stays 0.
	/// </summary>
	public class ResumeStruct
	{
		public int step;
		public string name;
	}

	public enum EntryNum : int
	{
		None = 0,
		type_BattleKeyEnemy = 1,
		type_BattleBasicWave2Key = 2,
		type_BattleBasicWave3 = 3,
	}

	/// <summary>
	/// ContextMenu adds this to the component's inspector menu, so a page advance can be triggered
	/// in the editor.
	/// </summary>
	[ContextMenu("Touch [Call>Touch2NextPage] ")]
	void playParameterName()
	{
		Touch2NextPage();
	}
	/// <summary>
	/// インデックス名を取得する
	/// </summary>
	/// <returns>The index name.</returns>
	/// <param name="trn">Touch.</param>
	public static string getIndexName(Transform trn){
		// An empty result makes OnPlayerGuide return false, so no guide is shown.
		if (trn==null){
			return string.Empty;
		}

		System.Xml.XmlElement tgt = UriPrefabs.getConfigure(
			trn,
			"/*"
			);
		if (tgt==null){
			return string.Empty;
		}
		return MyXmls.XmlAttributeValue( tgt, LoaderSetting.XmlKeys.playerguide.ToString() );
	}

	public static List<PlayerGuideData> mSaveWork{
		// Builds a new list on every read, empty when nothing is saved. Additions to the returned
		// list persist only when assigned back through the setter, as guideCreateFlagSave and
		// guideSetFlagSave do.
		get{
			if(LocationDefault<BackGroundFrame>.getSaveInstance().Read<SavePlayerGuideData>() == null){
				return new List<PlayerGuideData>();
			}
			else{
				List<PlayerGuideData> result = (
					from c in LocationDefault<BackGroundFrame>.getSaveInstance().Read<SavePlayerGuideData>().mBuff
					select c) .ToList();
				return result;
			}
		}
		set
		{
			// Replaces the whole saved array with the given list.
			SavePlayerGuideData songData = new SavePlayerGuideData { mBuff = value.ToArray() };

			LocationDefault<BackGroundFrame>.getSaveInstance().Store(songData);
		}
	}

	/// <summary>
	/// Parent of the guide prefab, set by ToXml_SetCamera; _destroyProc destroys its children and
	/// deactivates it.
	/// </summary>
	public static GameObject mRootObj{
		get;
		set;
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="APEvent_PlayerGuide"/> is executing lock.
	/// </summary>
	/// <value><c>true</c> if is exec lock; otherwise, <c>false</c>.</value>
	public static bool isExecLock{
		get{ return _isExecLock; }
		set{ _isExecLock = value; }
	}
	
	/// <summary>
	/// Called by OnPlayerGuide before each guide, so pages from a previous guide never mix with the
	/// new one.
	/// </summary>
	public static void InitialList(){
		if (mObjList==null){
			mObjList = new List<GameObject>();
		}
		mObjList.Clear ();
		mMaxPage = 0;
		mCurrentPage = 0;
	}
	
	/// <summary>
	/// The first page added is shown at once; later pages stay inactive until coroutine_NextPage
	/// reaches them. mObjList must already exist, which InitialList ensures.
	/// </summary>
	public static void AddList(GameObject aObj){
		//	先頭ページだけ表示
		if (mMaxPage == 0) {
			OnGuideObject(aObj);
		} else {
			NGUITools.SetActive(aObj, false);
		}
		mObjList.Add (aObj);
		mMaxPage++;
	}
	
	public static IEnumerator coroutine_NextPage()
	{
		//	画面移動前処理

		if (readWaitFlag) {
			// When the next page is still loading, both flags are cleared and the coroutine yields
			// frame by frame until ToXml_Find sets read2PushOk again, then pauses 0.2 seconds.
			if (IsLoading()) {
				read2PushOk = readWaitFlag = false;
				while(!read2PushOk){
					yield return true;
				}
				yield return new WaitForSeconds(0.2f);
			}
		}
		// No page is left to retire, so the guide is only marked as no longer moving.
		if (!(mMaxPage > mCurrentPage)) {
			mIsMoving = false;
		} else {

			// The front entry is the visible page; its animator state is changed and it is
			// destroyed one frame later.
			GameObject trg = mObjList[0];
			if (trg != null) {
				ECC_Animator_Controll c = trg.GetComponent<ECC_Animator_Controll>();
				if (c != null) {
					c.AnimatorState = "UI_layout_tutorial_001@{0}";
				}
				yield return true;
				NGUITools.Destroy(trg);
			} else {
				Debug.Log("---------------- [ coroutine_NextPage ] mObjList[0] is null !!");
			}
			
			//	前ページの退場終了後処理（GameObject.Destroy）
			if (mMaxPage > mCurrentPage + 1) {

				trg = mObjList[1];

				if (trg != null) {
					OnGuideObject(trg);
				} else {
					Debug.Log("---------------- [ coroutine_NextPage ] mObjList[1] is null !!");
				}
				
				mCurrentPage++;
			} else {
				guideEnd(mCurrentCode, mMaxPage);
				mIsMoving = false;
			}
			
			mObjList.RemoveAt(0);
		}
		// Cleared here so the next touch can start another step.
		mOnClickMove = false;
		yield break;
	}
	/// <summary>
	/// Objects with a UIPanel either play the IN animation or, without a guide animator controller,
	/// get alpha 1; other objects are only activated.
	/// </summary>
	public static void OnGuideObject(GameObject obj){
		NGUITools.SetActive(obj, true);
		UIPanel u = obj.GetComponent<UIPanel>();
		if (u != null){
			ECC_Animator_Controll_PlayerGuide c = obj.GetComponent<ECC_Animator_Controll_PlayerGuide>();
			if (c != null){
				c.setBool(ECC_Animator_Controll_PlayerGuide.types.IN);
			} else {
				u.alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Records the object this handler sits on as the parent for guide prefabs.
	/// </summary>
	private void ToXml_SetCamera(VALVORIASendMessageTelegram args){
		mRootObj = this.gameObject;
	}

	/// <summary>
	/// The parameter is split on commas. The first field is the page text and the second a battle
	/// tutorial command; further fields are ignored.
	/// </summary>
	public void ToXml_Find(VALVORIASendMessageTelegram args){
		string[] strArray = args.Parameter.Split(new char[] { ',' });
		string text = null;
		string text2 = null;

		if (strArray.Length > 0)
		{
			text = strArray[0];
		}
		if (strArray.Length > 1)
		{
			text2 = strArray[1];
		}

		// Only a label named Label_explanation registers a page. Its grandparent is treated as the
		// page: a grandparent named X becomes X_0 for the first page. read2PushOk then releases a
		// waiting coroutine_NextPage, and AddList appends the page.
		if (args.gameObject.name == "Label_explanation"){
			UILabel uiLabel = args.gameObject.GetComponent<UILabel>();

			if (uiLabel){
				if( args.Parameter != null ){
					uiLabel.text = text;
				}

				// Assumes the label has a parent and a grandparent.
				GameObject parentObj = args.gameObject.transform.parent.gameObject;

				GameObject grandChildObj = parentObj.transform.parent.gameObject;

				string lName = grandChildObj.gameObject.name + "_" + mMaxPage.ToString();

				grandChildObj.gameObject.name = lName;

				read2PushOk = true;

				AddList(grandChildObj.gameObject);
			}
		}

		/**
		 * [BattleTutorial・Enemy ] プレイヤーガイドデータ取得
		 */
		if(!String.IsNullOrEmpty(text2)){
			Debug.Log ("==== <color=#FF0040>[PlayerGuide : Battile Tutorial Command ]  => [{0}] </color> ====",text2);
			// The commands change QuestMainMenu's fieldInput, menuInput and isNotChange and the
			// battle pause, and some start a TutorialBattleController lesson or force a camera
			// move. An unknown command changes nothing.
			switch( text2 ){
			case "PGB_Command_0_00":	// ロックオン：可 / 操作：不可
				APEvent_QuestMainMenu.Change_BattlePause_Release();	// ポーズ解除
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = false;
				SystemBase<TutorialBattleController>.Instance.StartLockOnTutorial();
				break;
			case "PGB_Command_0_01":	// Auto ロックオン ＆ 操作：可

				SystemBase<TutorialBattleController>.Instance.IsNotInput = false;
				break;
			case "PGB_Command_1_00":
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				break;
			case "PGB_Command_1_01":	// ロックオン 可 ＆ 操作 可
				APEvent_QuestMainMenu.Change_BattlePause_Release();	// ポーズ解除
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;	// 操作：可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				SystemBase<TutorialBattleController>.Instance.StartLockOnResistTutorial();
				break;
			case "PGB_Command_1_02":
				APEvent_QuestMainMenu.Change_BattlePause_Set();	// ポーズ
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;	// 操作：不可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = true;
				SystemBase<TutorialBattleController>.Instance.IsNotInput = false;
				break;
			case "PGB_Command_1_03":
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				SystemBase<TouchMarkerController>.Instance.CancelResistMarker();
				break;
			case "PGB_Command_1_04":	// ロックオン：可
				APEvent_QuestMainMenu.Change_BattlePause_Release();	// ポーズ解除
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;	// 操作：可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				SystemBase<TutorialBattleController>.Instance.StartLockOnWeakTutorial();
				break;
			case "PGB_Command_1_05":	// ポーズ & 操作：不可
				APEvent_QuestMainMenu.Change_BattlePause_Set();	// ポーズ
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;	// 操作：不可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = true;
				
				SystemBase<BattleAttributeController>.Instance.SetActive(false);
				break;
			case "PGB_Command_1_06":	// 操作：可
				SystemBase<TutorialBattleController>.Instance.IsNotTap = false;
				SystemBase<TutorialBattleController>.Instance.IsNotInput = false;
				break;
			case "PGB_Command_2_Base":	// スキル
				ObjectCharacterTemp.GetTemp<CharacterCore>( FieldInterface.TargetPlayer).CheckSkillStatusToController();
				break;
			case "PGB_Command_2_Init":	// スキル
				APEvent_QuestMainMenu.Change_BattlePause_Set();	// ポーズ
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;// メニュー可
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;	// 操作：不可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = true;
				FieldInterface.getInstance().PressUpForcing();
				break;
			case "PGB_Command_2_00":	// スキル タップ解除（メニュー可）
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				break;
			case "PGB_Command_2_01":	// メニュー不可 ＆ 操作不可
				APEvent_QuestMainMenu.Change_BattlePause_Set();	// ポーズ
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;	// 操作：不可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = true;

				FieldInterface.getInstance().PressUpForcing();
				break;
			case "PGB_Command_2_02":	// 操作可 ＆ スキル ＆ スキル２
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;

				ObjectCharacterTemp.GetTemp<CharacterCore>( FieldInterface.TargetPlayer).CheckSkillStatusToController();
				FieldInterface.getInstance().ForcingCameraMove("3");
				break;
			case "PGB_Command_3_00":	// メニュー可
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;

				break;
			case "PGB_Command_3_01":	// ゲージ操作の
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				ObjectCharacterTemp.GetTemp<CharacterCore>( FieldInterface.TargetPlayer).CheckSkillStatusToController();
				FieldInterface.getInstance().ForcingCameraMove("2");
				break;
			case "PGB_Command_4_00":	// メニュー可
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;	// 操作：可
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;

				break;
			case "PGB_Command_4_01":	// ゲージ操作の
				LocationEntityBase<QuestMainMenu>.getInstance().menuInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
				ObjectCharacterTemp.GetTemp<CharacterCore>( FieldInterface.TargetPlayer).CheckSkillStatusToController();
				FieldInterface.getInstance().ForcingCameraMove("1");
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Forwards the touch only when a PlayerGuide instance exists.
	/// </summary>
	public void Event_Touch(){
		if(LocationEntityBase<PlayerGuide>.getInstance()){
			LocationEntityBase<PlayerGuide>.getInstance().Call_NGUI_Touch();
		}
	}

	/// <summary>
	/// Does nothing unless a guide is running, the loader has added a page and no transition is in
	/// progress. Without PlayerGuide.CorutineRoot no step starts, but mOnClickMove stays set.
	/// </summary>
	public static void Touch2NextPage(){

		if(!IsPlayerGuideExec()){
			return;
		}

		if (mIsAddPage && !mOnClickMove){
			mOnClickMove = true;

			if (PlayerGuide.CorutineRoot){
				PlayerGuide.CorutineRoot.StartCoroutine(coroutine_NextPage());
			}
		}
	}

	/// <summary>
	/// Creates the save entry (when aSaveFlag is true) and then marks it cleared with aMaxPage, so
	/// the code counts as done without being shown. With aSaveFlag false and no existing entry,
	/// nothing is marked.
	/// </summary>
	public static void SetGuideSaveFlag(string aCode, int aMaxPage = 1, bool aSaveFlag = true){
		guideCreateFlagSave(aCode, aSaveFlag);
		guideSetFlagSave(aCode, aMaxPage);
	}

	/** 
	 * コード一覧保存
	 */
	public static void ResurrectionEntryCode(string aCode){
		// Null or empty codes are skipped, and a repeated code keeps its first number.
		if(String.IsNullOrEmpty(aCode)){
			return;
		}

		if(!mResurrectionCodeDick.ContainsKey( aCode )){
			mResurrectionCodeDick.Add( aCode, mResurrectionCodeCount );
			mResurrectionCodeCount++;
		}
	}
	/**
	 * コード一覧検索
	 */
	public static bool ResurrectionFindCodeList(string aCode){
		if(String.IsNullOrEmpty(aCode)){
			return false;
		}
		return mResurrectionCodeDick.ContainsKey( aCode );
	}
	/**
	 * コード一覧削除
	 */
	public static void ResurrectionRemoveCode(string aCode){
		// Unlike the two methods above, this does not screen null; Dictionary.ContainsKey throws
		// ArgumentNullException for a null key.
		if(mResurrectionCodeDick.ContainsKey( aCode )){
			mResurrectionCodeDick.Remove( aCode );
		}
	}
	/**
	 * バトルチュートリアルのガイドフラグの初期化
	 * ポーズ直後に更新される
	 * 
	 * wave ウェーブ番地（1...N)
	 */
	public static void SetBattleTutorialPlayerGuide(int wave){
		/**
		 * バトルチュートリアルのガイドフラグ
		 */
		Dictionary<int, ResumeStruct> BattleResumeTable = new Dictionary<int, ResumeStruct>(){
			{0, new ResumeStruct(){//ガイドID:1
					step = 1,
					name = ".PGuide_Tutorial_BattleBasic"
				}},
			{1, new ResumeStruct(){//ガイドID:2
					step = 1,
					name = ".PGuide_Tutorial_BattleFastDefeated"
				}},
			{2, new ResumeStruct(){//ガイドID:3
					step = 1,
					name = ".PGuide_Tutorial_BattleKeyEnemyDrop"
				}},
			{3, new ResumeStruct(){//ガイドID:4
					step = 1,
					name = ".PGuide_Tutorial_BattleKeyEnemy"
				}},
			{4, new ResumeStruct(){//ガイドID:5
					step = 2,
					name = ".PGuide_Tutorial_BattleBasicWave2"
				}},
			{5, new ResumeStruct(){//ガイドID:6
					step = 2,
					name = ".PGuide_Tutorial_BattleBasicWave2_End"
				}},
			{6, new ResumeStruct(){//ガイドID:7
					step = 3,
					name = ".PGuide_Tutorial_BattleBasicWave3"
				}},
			{7, new ResumeStruct(){//ガイドID:8
					step = 3,
					name = ".PGuide_Tutorial_BattleBasicWave3_01"
				}},
			{8, new ResumeStruct(){//ガイドID:9
					step = 3,
					name = ".PGuide_Tutorial_BattleBasicWave3_02"
				}},
			{9, new ResumeStruct(){//ガイドID:10
					step = 3, //基礎の最終STEP
					name = ".PGuide_Tutorial_BattleSubMission"
				}},
		};

		Debug.Log("   ========= <color=#FFFF00>[ SetBattleTutorialPlayerGuide ] Wave[{0}]</color> =========",wave);

		// Every guide whose step is at or after the wave is forced to replay. For example, wave 3
		// adds only the four step-3 codes, while wave 1 adds all ten.
		foreach(var idx in BattleResumeTable){
			if(idx.Value.step >= wave){
				ResurrectionEntryCode(idx.Value.name);
				Debug.Log(" {0} : {1}",idx.Value.step, idx.Value.name);
			}
		}

	}
	/**
	 * ホームのチュートリアルの終了位置を設定する。
	 */
	public static int SetHomeTutorialPlayerGuide(){
		/**
		 * ホームチュートリアルのガイドフラグ
		 */
		Dictionary<int, ResumeStruct> BattleResumeTable = new Dictionary<int, ResumeStruct>(){
			{0, new ResumeStruct(){
					name = ".PGuide_Home_tutorial_00"
				}},
			{1, new ResumeStruct(){
					step = 1,
					name = ".PGuide_Home_tutorial_01"
				}},
			{2, new ResumeStruct(){
					step = 2,
					name = ".PGuide_Home_tutorial_02"
				}},
			{3, new ResumeStruct(){
					step = 2,
					name = ".PGuide_Home_tutorial_03"
				}},
			{4, new ResumeStruct(){
					step = 2,
					name = ".PGuide_Home_tutorial_04"
				}},
			{5, new ResumeStruct(){
					step = 3,
					name = ".PGuide_Home_tutorial_05"
				}},
			{6, new ResumeStruct(){
					step = 3,
					name = ".PGuide_Home_tutorial_06"
				}},
			{7, new ResumeStruct(){
					step = 3,
					name = ".PGuide_Home_tutorial_07"
				}},
			{8, new ResumeStruct(){
					step = 3,
					name = ".PGuide_Home_tutorial_08"
				}},
			{9, new ResumeStruct(){
					step = 3,
					name = ".PGuide_Home_tutorial_09"
				}},
		};
		// Marks every guide up to the given step as saved and cleared through SetGuideSaveFlag,
		// which also reports each one to the server when a PlayerGuide instance exists.
		Action<int> raise = (Step) => {
			foreach(var idx in BattleResumeTable){
				if(idx.Value.step <= Step){
					SetGuideSaveFlag( idx.Value.name );
				}
			}
		};

		UserProfile profile = ParameterUserProfile.OwnerProfile;


		// Once _09 is cleared the home tutorial is over: the result is 4 while the area-map guide
		// is still pending, otherwise 0.
		if(!IsHomeTutorial()){
			if (!isClear(".PGuide_Menu_AreaMap")){
				return 4;

			}else{								//初回起動後、ガチャ終了までガイドが残った状態
				return 0;
			}
		}
		// Because isClear checks the replay set first, codes already added there count as not
		// cleared in these tests.
		int Wave = 0;
		if(isClear(".PGuide_Home_tutorial_05")){
			Wave = 3;
		}else if(!isClear(".PGuide_Home_tutorial_02")){
			if(profile.presentNum == 0){
				Wave = 2;
			}else if(!isClear(".PGuide_Home_tutorial_00")){
				Wave = 0;
			}else{
				Wave = 1;
			}
		}else if(!isClear(".PGuide_Home_tutorial_03")){
			Wave = 2;
		}else{
			Wave = 3;
		}

		// Example: _05 and _02 not cleared with presentNum 0 gives Wave 2. raise(1) clears entries
		// 0 and 1 (steps 0 and 1), and the loop below queues entries 2 to 9 for replay. With Wave
		// 0, raise(-1) clears nothing and all ten are queued.
		raise(Wave - 1);

		foreach(var idx in BattleResumeTable){
			if(idx.Value.step >= Wave){
				ResurrectionEntryCode(idx.Value.name);
			}
		}


		return Wave;
	}


	public static void DbgNextOn(string aCode){
	}
	public static void DbgSetList(){
	}

	/***
	 * ガイドのクリア状態を確認する。
	 */
	public static bool isClear(string aCode){
		// The order of checks matters. Membership in the replay set wins over the profile's
		// achieve states, and those win over the local save.
		if(ResurrectionFindCodeList(aCode)){
			/**
			 * 上位から指定されているので、強制的に初期状態に
			 */
			return false;
		}

		if (ParameterUserProfile.OwnerProfile != null) {
			if (ParameterUserProfile.OwnerProfile.achieveStates.Contains (aCode)) {
				return true;
			}
		}

		// A code with no local entry counts as not cleared.
		int idx = mSaveWork.FindIndex(c => (c.mName == aCode));
		if (idx == -1){
			return false;
		}
		return mSaveWork[idx].mClear;
	}
	
	/// <summary>
	/// Called after the prefab exists. It resets the page-arrival flags for the new guide and
	/// removes the code from the replay set.
	/// </summary>
	public static void guideBegin(string aCode, bool aSave){
		guideCreateFlagSave(aCode,aSave);
		
		mIsMoving = true;
		mIsAddPage = false;
		readWaitFlag = false;
	}
	
	/// <summary>
	/// True only while a guide runs and its loader exists but has not reported its progress as
	/// finished.
	/// </summary>
	public static bool IsLoading(){
		if (mIsMoving == false) {
			return false;
		}
		if (!mGuideReadPrefab) {
			return false;
		}
		return (mGuideReadPrefab.isProgressFinish == true) ? false : true;
	}
	//プレイヤーガイド実行中
	public static bool IsPlayerGuideExec(){
		// None of the branches change the flag (the last only assigns false when it is already
		// false), so the result equals mIsMoving.
		if (mIsMoving == true) {
		} else if (IsLoading () == true) {
		} else if (mMaxPage > 0) {
		} else if (mCurrentCode != null) {
			mIsMoving = false;
		}
		return mIsMoving;
	}
	
	/// <summary>
	/// Saves first, so an end callback checking isClear sees the code as cleared if it has a save
	/// entry. mIsMoving is cleared after the callback, so an OnPlayerGuide called from inside it is
	/// refused.
	/// </summary>
	public static void guideEnd(string aCode, int aMaxPage){
		guideSetFlagSave(aCode, aMaxPage);
		
		if (mEndAction != null) {
			mEndAction();
		}
		
		mIsMoving = false;
	}
	/// <summary>
	/// Starting a guide always removes the code from the replay set. An existing save entry is left
	/// unchanged, and a new one is only added when aSave is true.
	/// </summary>
	public static void guideCreateFlagSave(string aCode, bool aSave){
		/**
		 * コード一覧のサポート
		 */
		ResurrectionRemoveCode(aCode);

		int idx = mSaveWork.FindIndex(c => (c.mName == aCode));
		if (idx != -1){
			return;
		}
		
		if(!aSave){
			return;
		}
		
		PlayerGuideData newWork = new PlayerGuideData();
		newWork.mName = aCode;
		
		List<PlayerGuideData> workData = mSaveWork;
		workData.Add(newWork);
		mSaveWork = workData;		
	}
	public static void guideSetFlagSave(string aCode, int aMaxPage){
		// Only codes with a save entry are marked; a guide begun with aSave false and never saved
		// is neither cleared nor reported.
		int idx = mSaveWork.FindIndex(c => (c.mName == aCode));
		if (idx != -1){
			List<PlayerGuideData> workData = mSaveWork;
			workData[idx].mClear = true;
			workData[idx].mMaxPage = aMaxPage;
			mSaveWork = workData;
			
			if (LocationEntityBase<PlayerGuide>.getInstance()){
				/**
				 * サーバーのチュートリアルステータスを変更する。
				 */
				LoadJsons_SetUserAcieveState dummy = LocationEntityBase<PlayerGuide>.getInstance().gameObject.AddComponent<LoadJsons_SetUserAcieveState>();
				if(dummy != null){
					dummy.achieve_state = aCode;
				}
				Account.AddTutorialStep(aCode);
			}
		}
	}

	/// <summary>
	/// Limiter callback for the guide loader, reacting only to a loader named ":LoadPrefabs". The
	/// first call arms readWaitFlag and returns false, and later calls return true until
	/// coroutine_NextPage clears the flag again.
	/// </summary>
	public static bool InterCheckFunc(LoadPrefabs aLP, UriElement aElement){
		if (aLP.name == ":LoadPrefabs"){
			mIsAddPage = true;
			if (!readWaitFlag){
				readWaitFlag = true;
				return false;
			}
			return true;
		}
		return false;
	}
	
	public static IEnumerator coroutine_StartWait_OnPlayerGuide(bool aSave){
		// Waits one frame at a time while another load is in progress, before touching mRootObj.
		while(LoadBase.isLoading()){
			yield return true;
		}
		
		// The root is activated before the prefab is created under it.
		NGUITools.SetActive(mRootObj, true);
		
		mGuideReadPrefab = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			mRootObj,
			mCurrentCode
		);
		// If the guide prefab is not found, the coroutine clears the mIsMoving set by OnPlayerGuide
		// and stops.
		if (mGuideReadPrefab == null){
			Debug.Log("----- coroutine_StartWait_OnPlayerGuide :: Not found [{0}] Prefab ", mCurrentCode);
			mIsMoving = false;
			yield break;
		}
		mGuideReadPrefab.setCustomLimier(InterCheckFunc);
		
		guideBegin(mCurrentCode, aSave);
		
	}
	
	/// <summary>
	/// Returns true once the guide is queued, even though the prefab may still turn out to be
	/// missing. In that case the coroutine clears mIsMoving later.
	/// </summary>
	public static bool OnPlayerGuide(string aCode, bool aSave = true, Action aEndAction = null){
		if (!Account.isLogin)
		{
			return false;
		}
		if(aCode == null){
			return false;
		}
		if(aCode == string.Empty){
			return false;
		}
		if (isClear(aCode)){
			return false;
		}
		if (IsPlayerGuideExec()){
			Debug.Log ("---------- OnPlayerGuide [{0}] is Moving  : [{1}] -----------",mCurrentCode,aCode);
			return false;
		}
		if (isExecLock){
			Debug.Log ("---------- OnPlayerGuide is Locked [{0}] -----------",aCode);
			return false;
		}
		Debug.Log("----- OnPlayerGuide [{0}] is started ",aCode);
		
		mCurrentCode = aCode;
		mEndAction = aEndAction;
		InitialList();
		
		// Set at once, so a second call in the same frame is refused before the coroutine starts.
		mIsMoving = true;
		
		if (PlayerGuide.CorutineRoot){
			PlayerGuide.CorutineRoot.StartCoroutine(coroutine_StartWait_OnPlayerGuide(aSave));
		}
		return true;
	}
	
	public static bool CallPlayerGuide(ILocationEntity aLocat){
		if(aLocat == null){
			return false;
		}

		string strCode = getIndexName(aLocat.transform);
		// The area map's guide follows the home tutorial (IsHomeTutorial): none while it runs.
		if(strCode == ".PGuide_Menu_AreaMap" && IsHomeTutorial()){
			return false;
		}

		return OnPlayerGuide(strCode);
	}
	
	/// <summary>
	/// Stops every coroutine on CorutineRoot, including pending page steps and start waits, then
	/// removes the pages and the loader.
	/// </summary>
	public static void _destroyProc(){
		if (PlayerGuide.CorutineRoot){
			PlayerGuide.CorutineRoot.StopAllCoroutines();
		}

		if(mObjList != null){
			mObjList.Clear();
		}

		if (mRootObj != null) {
			// GameObject.Destroy takes effect at the end of the frame, so children are still
			// present while this index loop runs.
			for (int i = 0; i < mRootObj.transform.childCount; i++)
			{
				Transform target = mRootObj.transform.GetChild(i);
				if (target)
				{
					GameObject.Destroy(target.gameObject);
				}
			}
		}
		if (mGuideReadPrefab != null) {
			mGuideReadPrefab.StopAllCoroutines();
			GameObject.Destroy(mGuideReadPrefab.gameObject);
		}

		if (mRootObj != null) {
			NGUITools.SetActive(mRootObj, false);
		}
		
		// mCurrentCode, mEndAction, mIsAddPage and readWaitFlag keep their values. The guide is
		// not marked cleared and its end callback does not run.
		mMaxPage = 0;
		mCurrentPage = 0;
		mIsMoving = false;
		mOnClickMove = false;
	}
	
	/// <summary>
	/// Runs _destroyProc unconditionally, whereas Destroy requires a PlayerGuide instance.
	/// </summary>
	public static IEnumerator coroutine_Destroy(){
		_destroyProc();
		yield break;
	}
	
	public static void Destroy(){
		if (LocationEntityBase<PlayerGuide>.getInstance()){
			_destroyProc();
		}
	}
	
	[ContextMenu("callDestroy")]
	void callDestroy(){
		Destroy();
	}
	
	/// <summary>
	/// In the code shown, these flags are only reset, by onPlayerGuide_GetUnit.
	/// </summary>
	public static bool mUnitGuideOff{
		get;
		set;
	}
	public static bool mUnitGuideResultFlag{
		get;
		set;
	}

/**
 * ========*=======* ユニット入手ガイド *========*========
 */
	/**
	 * フラグを使い捨てで初期化する
	 */
	public static void onPlayerGuide_GetUnit(MonsterJoin mj){
		mUnitGuideOff = false;
		mUnitGuideResultFlag = false;
	}

	/**
	 * チュートリアルステージを検出
	 */
	public static bool isTutorialStage(){
		if(LocationEntityBase<Quest>.getInstance() == null || LocationEntityBase<Quest>.getInstance().questInfo == null){
			return false;
		}
		
		QuestInfo info = LocationEntityBase<Quest>.getInstance().questInfo;
		// Only quest 1-1-1 played while Account.IsTutorial is true counts as the tutorial stage.
		if (Account.IsTutorial && string.Format("{0}-{1}-{2}", info.mapId, info.partId, info.questId) == "1-1-1") {
			return true;
		}

		return false;
	}
	/**
	 * チュートリアルステージの
	 * ウェーブ３で開始を検出
	 */
	public static bool isTutorialBossStage(){
		if(!isTutorialStage()){
			return false;
		}
		
		// Wave 3 of that stage counts as the boss stage.
		int step = StepLoaderController.instance.dataclass.current;
		if(step != 3){	//BossStageウェーブ３から開始
			return false;
		}
		return true;
	}

	/**
	 * チュートリアルステージに
	 * ボスに絡むプレイヤーガイドの復帰判定を行う。
	 */
	public static void checkTutorialBossStage(){
		if(!isTutorialBossStage()){
			return;
		}

		/**
		 * チュートリアル処理
		 * Wave3-01と３−０２
		 * 足らないとしたら、途中からのWave3を復帰させる。
		 */
		Dictionary<string ,Action> cckTbl = new Dictionary<string, Action>()
		{
			{".PGuide_Tutorial_BattleBasicWave3_01",null},
			{".PGuide_Tutorial_BattleBasicWave3_02",null},
		};

		bool PlayerGuideExec = false;

		// Starts the first listed code that is not cleared and stops there. The flag is set even
		// if OnPlayerGuide refuses the code.
		foreach(var tgt in cckTbl){
			if(!isClear(tgt.Key)){
					OnPlayerGuide(
						tgt.Key,
						true,
						tgt.Value
					);
				PlayerGuideExec = true;
				break;
			}
		}
		
		// With both guides cleared, the pause held during wave 3 is released instead.
		if(!PlayerGuideExec){
			/**
			 * メインメニューフラグを初期化
			 * ３番はタイムをストップさせている為。
			 */
			if(StepLoaderController.instance.dataclass.current == 3){
				APEvent_QuestMainMenu.Change_BattlePause_Release();	// ポーズ解除
			}
		}
	}


	public static void TutorialEntryClear(){
		_mTutorialEntryNum = EntryNum.None;
	}
	public static EntryNum mTutorialEntryNum{
			get{ return _mTutorialEntryNum;}
			// First writer wins: later values are ignored until TutorialEntryClear resets it to
			// None.
			set{
				if(_mTutorialEntryNum == EntryNum.None){
					_mTutorialEntryNum = value;
				}
			}
		}

	/**
	 * ホーム画面チュートリアル
	 * ２ページ目（クエスト）に入ったらプレイヤーガイドを誘導する
	 * PGuide_Home_tutorial_09～ホーム画面～PGuide_Menu_AreaMap
	 */
	public static bool IsHomeTutorial(){
		/**
		 * ホームチュートリアルのガイド
		 */
		string [] aHomeCheckTable =
		{
			".PGuide_Home_tutorial_09"
		};

		// The home tutorial counts as running while _09 is not cleared, which includes when it is
		// in the replay set.
		foreach(string tgt in aHomeCheckTable){
			if(!isClear(tgt)){
				return true;
			}
		}
		return false;
	}

	/**
	 * UNIT_01（八重葉）を入手する為、ダイレクトにバトルステージに入ってしまう。
	 * ここで警告が出ないように抑えないと。
	 */
	public static void toTutorialBattle(){
		Debug.Log("---------------> [ APEvent_PlayerGuide.toTutorialBattle() ] ");

		// Ensures both data loaders exist, adding them to the Lobby object if they are missing.
		ILoadJsonUserDefault<QuestListSub> stage = ILoadJsonUserDefault<QuestListSub>.GetInstance();
		if (stage == null) {
			stage = LocationEntityBase<Lobby>.getInstance().gameObject.AddComponent<LoadJsons_QuestListSub>();
		}
		
		ILoadJsonUserNlib<JsonData_QuestCooper,QuestCooper> friend = ILoadJsonUserNlib<JsonData_QuestCooper,QuestCooper>.GetInstance();
		if (friend	== null) {
			friend = LocationEntityBase<Lobby>.getInstance().gameObject.AddComponent<LoadJsons_QuestCooper>();
		}
		
		// The Timer gets a condition that stays true until both loaders have finished, and a
		// callback that then prepares the battle. HackCheck below runs right after this is
		// registered, before the callback.
		LocationEntityBase<PlayerGuide>.getInstance().gameObject.AddComponent<Timer>().WaitForCallback(()=>{
			return !stage.isLoaded() || !friend.isLoaded();
		},0.1f,()=>{
			/**
			 * クエスト知識（レベルやｘｐ）
			 * freindのLV追加
			 * Where
			 */
			var QSub = from kv in stage.GetAll()
				where kv.Value.mapId == "1" &&
					kv.Value.partId == "1" &&
					kv.Value.questId == "2"
					select kv;

			var QSs = QSub.ToArray();
			
			// Cooper level is taken from quest 1-1-2's data when it is found, otherwise 1.
			int CooperLv = 1;
			
			if(QSs.Length > 0){
				CooperLv = QSs[0].Value.level;
			}

			var queue = ISettingGetter<JsonData_QuestCooper, QuestCooper>.GetAll();

			LocationEntityBase<PlayerGuide>.getInstance().isForcingBattle = true;

			// Only the first non-null cooper is used to build the next state.
			foreach(KeyValuePair<string, QuestCooper> qc in queue){
				QuestCooper cObj = qc.Value;
				if(cObj != null){
					BackGroundFrame.additive_state = new LLState_QuestCheck(0,1,1,2,CooperLv,cObj,1,null);
					break;
				}
			}
		});

		LocationEntityBase<PlayerGuide>.getInstance().HackCheck();
	}


	/**
	 * チュートリアルバトルチュートリアル時のデッキをセットする
	 */
	public static void tutorialSetAutoDeck2Action(Action act)
	{
		// Requests deck "1". When deck data is available, it copies the first deck's unit and
		// equipment ids as strings.
		LoadJsons_SetDeckData autoDeck = LocationEntityBase<PlayerGuide>.getInstance().gameObject.AddComponent<LoadJsons_SetDeckData>();
		autoDeck.deck_id = "1";

		var queue = ISettingGetter<JsonData_GetDeckDataAll, DeckData>.GetAll();
		if (queue != null)
		{
			var deckInfo = queue.First();

			int[] i0 = deckInfo.Value.deckData;
			int[] i1 = deckInfo.Value.equip_deck_data;

			autoDeck.user_inventory_ids = i0.Select<int, string>(c => c.ToString()).ToList();
			autoDeck.user_equip_ids = i1.Select<int, string>(c => c.ToString()).ToList();

			var monsters = MonsterManager.JoinOfHaving();
			// The first unit slot is replaced with the last owned monster's inventory id.
			autoDeck.user_inventory_ids[0] = monsters.Last().trn.userInventoryId.ToString();	//末っ子のIDを一致させる

			if (act != null)
			{
				autoDeck.onFinish = act;
			}
		}
	}
}
