/*
 * Handles the selections of the lobby's Other menu page. Most handlers switch the lobby state,
 * some open a confirmation dialog built from a comma-split message, and many debug handlers attach
 * a LoadJsons component to this object to send a request. Takeover-ID data lives in two static
 * fields shared by every instance: Start picks the save store and loads the record, the ID
 * handlers read its uid and expiration, and SaveIdIssue_Save fills it from a takeover request,
 * stores it and refreshes the registered labels. Input-driven debug tools load an input-field
 * prefab, wait 0.4 seconds, hook its submit events, then read the typed values on submit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// pageリソースにセットされるクラス
internal class APEvent_Lobby_Other : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Current takeover-ID record, shared by all instances; it is replaced by SaveIdIssue_Load and
	/// DataClear and filled in by SaveIdIssue_Save, so one of the first two must have run before it
	/// is read.
	/// </summary>
	public static Savedata_OtherIdIssued      id_issue ;
	/// <summary>
	/// Save store used to read and write id_issue; Start assigns it only while it is still null, so
	/// the first instance to start picks it for the whole process.
	/// </summary>
	public static SaveGame      saveidissue ;

	private void Event_Select_Friend()
	{
		changeState( typeof(LLState_Lobby_Friend) ) ;
	}

	private void Event_Select_Item()
	{
		changeState( typeof(LLState_Lobby_OtherItem) ) ;
	}

	private void Event_Select_Inquiry()
	{
		changeState( typeof(LLState_Lobby_OtherInquiry) ) ;
	}

	private void Event_Select_Hint()
	{
		changeState( typeof(LLState_Lobby_OtherHint) ) ;
	}

	private void Event_Select_Help()
	{
		// Help is set as an additive state on the background frame instead of going through
		// changeState.
		BackGroundFrame.additive_state = new LLState_Lobby_OtherHelp(null) ;
	}

	private void Event_Select_Social()
	{
		changeState( typeof(LLState_Lobby_OtherSocial) ) ;
	}

	private void Event_Select_Id_Issued()
	{
		// With no uid, or an expiration already past, the unissued screen is shown; for example,
		// an expiration one hour ago selects LLState_Lobby_OtherIdUnissued.
		if( id_issue.uid == null || id_issue.expiration.datetime < DateTime.Now )
		{
			changeState( typeof(LLState_Lobby_OtherIdUnissued) ) ;
		}
		else
		{
			changeState( typeof(LLState_Lobby_OtherIdIssued) ) ;
		}
	}
	
	private void Event_Select_Id_Unissued()
	{
		// Same choice as Event_Select_Id_Issued, except that the expiration is compared through
		// GetJstTime rather than its datetime value.
		if( id_issue.uid == null || id_issue.expiration.GetJstTime() < DateTime.Now )
		{
			changeState( typeof(LLState_Lobby_OtherIdUnissued) ) ;
		}
		else
		{
			changeState( typeof(LLState_Lobby_OtherIdIssued) ) ;
		}
	}
	
	private void Event_Select_Id_Result()
	{
		changeState( typeof(LLState_Lobby_OtherIdResult) ) ;
	}

	// 引き継ぎIDを発行して保存し、結果の画面でIDとパスワードを見せる
	private void Event_Select_Id_Issue()
	{
		// The labels are refreshed and the result screen opened only in the callback, after the
		// request has loaded and id_issue has been stored.
		SaveIdIssue_Save( ()=>{
			SetIdIssueLabels() ;
			changeState( typeof(LLState_Lobby_OtherIdResult) ) ;
		} ) ;
	}

	/// <summary>
	/// Labels registered through Attach_Id_Issue; static, so labels from every instance are updated
	/// together by SetIdIssueLabels.
	/// </summary>
	static List<UILabel> id_labels = new List<UILabel>() ;

	// 保存した引き継ぎID (uid) かパスワード (code) を、その名のラベルに見せる
	private void Attach_Id_Issue( VALVORIASendMessageTelegram args )
	{
		// Destroyed Unity objects compare equal to null, so this drops labels whose objects are
		// gone before the new one is added.
		id_labels.RemoveAll( c => c == null ) ;
		id_labels.Add( args.gameObject.GetComponent<UILabel>() ) ;
		SetIdIssueLabels() ;
	}

	static void SetIdIssueLabels()
	{
		foreach( var label in id_labels.FindAll( c => c != null ) ){
			// A label whose object is named "code" gets the code and any other name gets the uid;
			// with no record or a null value the text becomes the empty string.
			label.text = ( id_issue == null ? null : label.name == "code" ? id_issue.code : id_issue.uid ) ?? "" ;
		}
	}

	private void Event_Select_Name_Modify()
	{
		changeState( typeof(LLState_Lobby_OtherNameModify) ) ;
	}

	private void Event_Select_Settings()
	{
		changeState( typeof(LLState_Lobby_OtherSettings) ) ;
	}

	// 規約管理
	private void Event_Select_Agreement()
	{
		BannerList setdata = new BannerList() ;
		// The banner state picks its page by SubCategory, here "agreement"; it is shown as an
		// additive state over the current screen.
		setdata.SubCategory = "agreement" ;
		BackGroundFrame.additive_state = new LLState_WebPageBanner(setdata) ;
	}

	private void Event_Select_ShowPoint()
	{
		UserProfile profile = ParameterUserProfile.OwnerProfile ;

		// The three point totals are passed as arguments to Messages.get; the returned text is
		// split on commas, the first part becomes the dialog text and the second the OPTION3
		// button label.
		string[] param = Messages.get(this.transform, "APEvent_Lobby_Other.Event_Select_ShowPoint", profile.totalPaidPoint, profile.paidPoint, profile.freePoint ).Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION3,
				new DialogController.Customize(){
					text = param[1],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		// The dialog closes itself when the single button is pressed.
		DialogController.setActive( param[0], assing ) ;
	}

	private void Event_Select_Return()
	{
		string[] param = Messages.get(this.transform, "APEvent_Lobby_Other.Event_Select_Return" ).Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION1,
				new DialogController.Customize(){
					text = param[1],
					action = ()=>{
						DialogController.setActive(isActive:false) ;
						// Only the first button leaves the lobby, by setting a new
						// LLState_BootFrame as the next state; the second just closes the dialog.
						BackGroundFrame.next_state = new LLState_BootFrame(true) ;
					}
				}
			},
			{
				DialogController.selector.OPTION2,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive(param[0],assing) ;
	}
	private void Event_Select_Debug_Sessinkey()
	{
		var param           = Account.Param;
		// Replaces the session key in the account parameters with a fixed literal and pushes it
		// back through UpdateSession.
		param.session_key   = "*********";
		Account.UpdateSession(param);
	}

	private void Event_Select_30fps()
	{
		// Unity's frame-rate cap; Event_Select_60fps sets the same property to 60.
		Application.targetFrameRate = 30 ;
		Debug.Log( "set Application.targetFrameRate : {0}", Application.targetFrameRate ) ;
	}
	private void Event_Select_60fps()
	{
		Application.targetFrameRate = 60 ;
		Debug.Log( "set Application.targetFrameRate : {0}", Application.targetFrameRate ) ;
	}

	private void Event_Select_toVersionUp()
	{
		// Each of the LoadRecoverActions handlers below calls one recovery action with a null
		// argument.
		LoadRecoverActions.toVersionUp( null ) ;
	}
	
	private void Event_Select_toTitle()
	{
		LoadRecoverActions.toTitle( null ) ;
	}
	
	private void Event_Select_toError()
	{
		LoadRecoverActions.toError( null ) ;
	}
	
	private void Event_Select_toMaintenace()
	{
		LoadRecoverActions.toMaintenance( null ) ;
	}

	private void Event_Select_toResetAccount()
	{
		LoadRecoverActions.toResetAccount( null ) ;
	}
	private void Event_Select_toResetAccountOnTakeoverd()
	{
		LoadRecoverActions.toResetAccountOnTakeoverd( null ) ;
	}

	private void Event_Select_toNeedTakeOver()
	{
		LoadRecoverActions.toNeedTakeOver( null ) ;
	}
	
	private void Event_Select_toSameBackupAccount()
	{
		LoadRecoverActions.toSameBackupAccount( null ) ;
	}

	private void Event_Select_toAccountStop()
	{
		LoadRecoverActions.toAccountStop( null ) ;
	}

	private void Event_Select_DebugInventoryMax()
	{
		// Four comma-separated fields: the title, the message, and the labels for the yes and no
		// buttons.
		string[] param = "debug,カード全所持を実行します,はい,いいえ".Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION1,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						// The card-max request is set up only when the user confirms, by attaching
						// the component to this object.
						LoadJsons_DebugUserDataMax jsons = gameObject.AddComponent<LoadJsons_DebugUserDataMax>() ;
						DialogController.setActive(isActive:false) ;
					}
				}
			},
			{
				DialogController.selector.OPTION2,
				new DialogController.Customize(){
					text = param[3],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive(param[0],param[1],assing) ;
	}

	private void Event_Select_DebugQuestMax()
	{
		string[] param = "debug,クエスト全開放を実行します,はい,いいえ".Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION1,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						// As in Event_Select_DebugInventoryMax, the quest-clear component is
						// attached only after confirmation.
						LoadJsons_DebugQuestAllClear jsons = gameObject.AddComponent<LoadJsons_DebugQuestAllClear>() ;
						DialogController.setActive(isActive:false) ;
					}
				}
			},
			{
				DialogController.selector.OPTION2,
				new DialogController.Customize(){
					text = param[3],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive(param[0],param[1],assing) ;
	}
	
	private void Event_Select_DebugQuestStep()
	{
		// Loads the quest input-field prefab onto this object.
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield.quest"
		);
		// The 0.4-second delay gives the loaded prefab time to appear before its input fields are
		// looked up.
		Invoke("SetQuestStepData", 0.4f ) ;
	}

	private void SetQuestStepData()
	{
		// Submitting any found input field then calls Event_Select_Debug_SetQuestStepData_Execute
		// by name.
		SetInputEventDelegete( "Event_Select_Debug_SetQuestStepData_Execute" ) ;
	}

	private void Event_Select_Debug_SetQuestStepData_Execute()
	{
		UIInput 		input1 = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;
		UIInput 		input2 = transform.Find( "input2" ).GetComponentInChildren<UIInput>() ;

		QuestInfo start = new QuestInfo() ;
		// With empty input the QuestInfo keeps its defaults; otherwise the text must have three
		// dot-separated parts.
		if( !string.IsNullOrEmpty(input1.value) ){
			string[] list = input1.value.Split('.') ;
			// Both index and mapId come from the first part; an empty part becomes "1", so "2..4"
			// gives map 2, part 1, quest 4.
			start.index		= !string.IsNullOrEmpty(list[0])? list[0] : (1).ToString() ;
			start.mapId		= !string.IsNullOrEmpty(list[0])? list[0] : (1).ToString() ;
			start.partId	= !string.IsNullOrEmpty(list[1])? list[1] : (1).ToString() ;
			start.questId	= !string.IsNullOrEmpty(list[2])? list[2] : (1).ToString() ;
		}
		QuestInfo end   = new QuestInfo() ;
		if( !string.IsNullOrEmpty(input2.value) ){
			string[] list = input2.value.Split('.') ;
			end.index		= !string.IsNullOrEmpty(list[0])? list[0] : (1).ToString() ;
			end.mapId		= !string.IsNullOrEmpty(list[0])? list[0] : (1).ToString() ;
			end.partId		= !string.IsNullOrEmpty(list[1])? list[1] : (1).ToString() ;
			end.questId		= !string.IsNullOrEmpty(list[2])? list[2] : (1).ToString() ;
		}

		// Held until the user confirms; it creates a host object through FactoryPrefab.Initialize
		// with the Lobby_Other instance's object and hands the start and end quests to a
		// DebugQuestStepClearTool.
		Action call = ()=>{
			DebugQuestStepClearTool parameter = FactoryPrefab.Initialize(
				new GameObject( ".DebugQuestStepClearTool" ),
				LocationEntityBase<Lobby_Other>.getInstance().gameObject
			).AddComponent<DebugQuestStepClearTool>() ;
			parameter.start  = start ;
			parameter.end    = end ;
		};

		// The from and jump lines show start and end through QuestInfo.ToString; the second comma
		// field is the whole multi-line message.
		string[] param = String.Format( "debug,クエストSTEP開放を実行します\n\n実際に行動力を消費します\n必要な行動力まで回復するか、何度かに分けて実行してください\nfrom -> {0}\njump -> {1},はい,いいえ", start.ToString(), end.ToString() ).Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION1,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						call() ;
						DialogController.setActive(isActive:false) ;
					}
				}
			},
			{
				DialogController.selector.OPTION2,
				new DialogController.Customize(){
					text = param[3],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive(param[0],param[1],assing) ;
	}

	private void Event_Select_Debug_AndroidInfo()
	{
		// Each entry from androidcheck becomes one line of the message, joined with a newline and
		// a slash.
		var param = String.Format( "debug@Android端末情報取得,{0},はい,いいえ", String.Join("\n/ ",new NlibAccountPostParameter().androidcheck().ToArray()) ).Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION3,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive(param[0],param[1],assing) ;
	}

	private void Event_Select_Debug_iPhoneKeyChainChange()
	{
	}

	
	private void Event_Select_Debug_Exception()
	{
		// Throws a plain Exception on purpose when this item is selected.
		throw new Exception() ;
	}

	private void Event_Select_SetInventoryUserData()
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetInventoryUserData>() ;
		// Requests inventory data for a fixed inventory id; the other fields of the component are
		// left as they are.
		jsons.inventory_id = "800000000";
	}

	/// <summary>
	/// Must run before the ID handlers, since they read id_issue without a null check.
	/// </summary>
	void Start()
	{
		if( saveidissue == null ){
			saveidissue     = LocationDefault<BackGroundFrame>.getSaveInstance() ;
		}

		SaveIdIssue_Load();
	}


	// 入力したTakeOverIDを端末のロケーションDefaultに保存するメソッド

	public static void SaveIdIssue_Save( Action callback )
	{
		// Temporary object that hosts the takeover request; SaveAction destroys it once the result
		// is stored.
		GameObject save = new GameObject();
		LoadJsons_TakeoverStart request = save.AddComponent<LoadJsons_TakeoverStart>() ;
		
		// 保存アクション.
		Action SaveAction = ()=>{
			// The response is read under the key "0"; its uid, code and expiration overwrite the
			// matching fields of id_issue, which must already exist.
			TakeOverStart param = request.Get<TakeOverStart>("0");
			id_issue.uid = param.uid;
			id_issue.code = param.code;
			id_issue.expiration = param.expiration;

			saveidissue.Store( id_issue ) ;

			// 保存終わったらリクエスト用オブジェクトは消す.
			UnityEngine.Object.Destroy(save);

			callback();
		};
		
		// The first delegate reports whether the takeover request has loaded; the second then runs
		// SaveAction, which calls the callback last.
		QueboxCollection.createQueboxAndAddQue<bool>( "SaveIdIssue_Save", 	// testTag
		                                             ()=>{
			// 取得できているか
			return request.isLoaded();
		}, 
		                                             ()=>{
			// 読み込み結果を保存する.
			SaveAction();
			
			return ;
		} 
		);
	}


	public static void DataClear()
	{
		// Replaces the record with an empty one and stores it, so the next ID check finds no uid
		// and shows the unissued screen.
		id_issue = new Savedata_OtherIdIssued();
		saveidissue.Store( id_issue ) ;
	}
	

	// セーブデータ取得処理
	public static Savedata_OtherIdIssued SaveIdIssue_Load()
	{
		// When the store holds nothing, an empty record is used, so id_issue is not left null
		// after this call.
		id_issue = saveidissue.Read<Savedata_OtherIdIssued>() ?? new Savedata_OtherIdIssued() ;
		
		return id_issue ;
	}


	private void Event_Select_Debug_SetPoint_paid_1()
	{
		// Each SetPoint handler attaches a LoadJsons_SetPoint with exactly one field set: paid to
		// 1, 100 or 10000, or friend, rare or money to 1000.
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_paid = 1 ;
	}

	private void Event_Select_Debug_SetPoint_paid100() 
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_paid = 100 ;
	}

	private void Event_Select_Debug_SetPoint_paid_10000()
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_paid = 10000 ;
	}

	private void Event_Select_Debug_SetPoint_friend()
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_friend = 1000 ;
	}

	private void Event_Select_Debug_SetPoint_rare()
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_rare = 1000 ;
	}

	private void Event_Select_Debug_SetPoint_money()
	{
		var jsons = gameObject.AddComponent<LoadJsons_SetPoint>() ;
		jsons.set_money = 1000 ;
	}
	
	private void SetInputEventDelegete( string method ) 
	{
		Debug.Log( "call SetInputEvent" ) ;

		// Each of input1, input2 and input3 is optional: a field missing under this object is
		// skipped, and every one found gets a submit delegate calling the named method on this
		// component.
		Transform InputField1 = transform.Find( "input1" ) ;
		if( InputField1 ){
			UIInput inputfield = InputField1.GetComponentInChildren<UIInput>() ;
			inputfield.onSubmit.Add(new EventDelegate(){ target = this, methodName = method });
		}
		Transform InputField2 = transform.Find( "input2" ) ;
		if( InputField2 ){
			UIInput inputfield = InputField2.GetComponentInChildren<UIInput>() ;
			inputfield.onSubmit.Add(new EventDelegate(){ target = this, methodName = method });
		}
		Transform InputField3 = transform.Find( "input3" ) ;
		if( InputField3 ){
			UIInput inputfield = InputField3.GetComponentInChildren<UIInput>() ;
			inputfield.onSubmit.Add(new EventDelegate(){ target = this, methodName = method });
		}
	}

	private void Event_Select_SetUserLevel() 
	{
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield.level"
		);
		Invoke("SetUserLevel", 0.4f ) ;
	}

	private void SetUserLevel()
	{
		SetInputEventDelegete( "Event_Select_Debug_SetUserLevel_Execute" ) ;
	}

	private void Event_Select_Debug_SetUserLevel_Execute() 
	{
		UIInput     input = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;

		var jsons = gameObject.AddComponent<LoadJsons_SetUserLevel>() ;
		// Empty input means level 1; any other text goes to int.Parse, which throws on non-numeric
		// text such as "abc".
		jsons.level = string.IsNullOrEmpty(input.value)? 1:int.Parse(input.value) ;
	}

	private void Event_Select_Debug_SetInventory() 
	{
		// Same load, wait and hook sequence as the quest tool, here with the plain input-field
		// prefab.
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield"
		);
		Invoke("SetInventory", 0.4f ) ;
	}

	private void SetInventory()
	{
		SetInputEventDelegete( "Event_Select_Debug_SetInventory_Execute" ) ;
	}

	private void Event_Select_Debug_SetInventory_Execute() 
	{
		UIInput     inputfield1 = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;
		UIInput     inputfield2 = transform.Find( "input2" ).GetComponentInChildren<UIInput>() ;

		var jsons = gameObject.AddComponent<LoadJsons_SetInventoryUserData>() ;
		// The inventory id is passed as typed, even when empty, while an empty level becomes 1.
		jsons.inventory_id = inputfield1.value ;
		jsons.level = string.IsNullOrEmpty(inputfield2.value)? 1:int.Parse(inputfield2.value) ;
	}

	private void Event_Select_ClearChallengeInfoData() 
	{
		var jsons = gameObject.AddComponent<LoadJsons_DebugClearChallengeInfoData>() ;
	}

	//デバッグ用　最終ログイン日をかんがみてログインボーナス受け取れる仕組み
	private void Event_Select_ChangeLastLoginBonusDate() 
	{
		var jsons = gameObject.AddComponent<LoadJsons_DebugChangeLastLoginBonusDate>() ;
	}

	private void Event_Select_SetEquipmentUserData() 
	{
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield"
		);
		Invoke("SetEquipmentUserData", 0.4f ) ;
	}

	private void SetEquipmentUserData()
	{
		SetInputEventDelegete( "Event_Select_Debug_SetEquipmentUserData_Execute" ) ;
	}

	private void Event_Select_Debug_SetEquipmentUserData_Execute() 
	{
		UIInput     inputfield1 = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;
		UIInput     inputfield2 = transform.Find( "input2" ).GetComponentInChildren<UIInput>() ;

		var jsons = gameObject.AddComponent<LoadJsons_SetEquipmentUserData>() ;
		// Both values default to 1 when empty; other text is parsed as an integer.
		jsons.equipment_id = string.IsNullOrEmpty(inputfield1.value)? 1:int.Parse(inputfield1.value);
		jsons.level = string.IsNullOrEmpty(inputfield2.value)? 1:int.Parse(inputfield2.value) ;
	}

	private void Event_Select_SetItemUserData() 
	{
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield.num"
		);
		Invoke("SetItemUserData", 0.4f ) ;
	}

	private void SetItemUserData()
	{
		SetInputEventDelegete( "Event_Select_Debug_SetItemUserData_Execute" ) ;
	}

	private void Event_Select_Debug_SetItemUserData_Execute() 
	{
		UIInput     inputfield1 = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;
		UIInput     inputfield2 = transform.Find( "input2" ).GetComponentInChildren<UIInput>() ;

		var jsons = gameObject.AddComponent<LoadJsons_SetItemUserData>() ;
		// Item id and count follow the same rule: empty means 1, otherwise int.Parse.
		jsons.item_id = string.IsNullOrEmpty(inputfield1.value)? 1:int.Parse(inputfield1.value);
		jsons.num = string.IsNullOrEmpty(inputfield2.value)? 1:int.Parse(inputfield2.value) ;
	}

	private void Event_Select_SetEvoMaterialUserData() 
	{
		LoadPrefabs load = LoaderAttatch.CreateAutoComponentObjectFromIndex(
			gameObject,
			".inputfield.num"
		);
		Invoke("SetEvoMaterialUserData", 0.4f ) ;
	}

	private void SetEvoMaterialUserData()
	{
		SetInputEventDelegete( "Event_Select_Debug_SetEvoMaterialUserData_Execute" ) ;
	}

	private void Event_Select_Debug_SetEvoMaterialUserData_Execute() 
	{
		UIInput     inputfield1 = transform.Find( "input1" ).GetComponentInChildren<UIInput>() ;
		UIInput     inputfield2 = transform.Find( "input2" ).GetComponentInChildren<UIInput>() ;

		var jsons = gameObject.AddComponent<LoadJsons_SetEvoMaterialUserData>() ;
		// Material id and count use the same empty-means-1 rule.
		jsons.material_id = string.IsNullOrEmpty(inputfield1.value)? 1:int.Parse(inputfield1.value);
		jsons.num = string.IsNullOrEmpty(inputfield2.value)? 1:int.Parse(inputfield2.value) ;
	}

	private void Event_DebugRaidBossDelete()
	{
		// The list request and every escape request created below are attached to the Lobby_Other
		// instance's object, not to this one.
		var RaidBossList = LocationEntityBase<Lobby_Other>.getInstance().gameObject.AddComponent<LoadJsons_RaidBossList>() ;

		Action callback = ()=>{
			// The list is indexed by the string keys "0" up to Count minus one; each boss whose
			// discover text matches the literal gets its own escape request carrying its uniqueId.
			for(int i = 0; i < LoadJsons_RaidBossList.getList().Count; i++) {
				var boss = LoadJsons_RaidBossList.getList()[i.ToString()] ;
				if( boss.discover.Equals( "あなた" ) ){
					var RaidBossEscape = LocationEntityBase<Lobby_Other>.getInstance().gameObject.AddComponent<LoadJsons_DebugRaidBossEscape>() ;
					RaidBossEscape.unique_id = boss.uniqueId;
				}
			}
		} ;

		// The callback runs only once the list request reports it has loaded.
		QueboxCollection.createQueboxAndAddQue<bool>( "GetRaidBossList", 	// testTag
		                                      ()=>{
			// 取得できているか
			return RaidBossList.isLoaded();
		}, 
		                                      ()=>{
			callback() ;
			return ;
		} 
		);
	}

	
	private void Event_Select_OpeningMovie()
	{
		// The message splits into the dialog text and two button labels; only the first button
		// plays the opening movie.
		var param = Messages.get(this.transform, "APEvent_Lobby_Other.Event_Select_OpeningMovie").Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION1,
				new DialogController.Customize(){
					text = param[1],
					action = ()=>{
						DialogController.setActive(isActive:false) ;
						// Closes the dialog first, then plays the opening, passing this component
						// and the Other-lobby state type.
						APEvent_BootFrame.Event_Select_playOpening_Static(this, typeof(LLState_Lobby_Other) ) ;
					}
				}
			},
			{
				DialogController.selector.OPTION2,
				new DialogController.Customize(){
					text = param[2],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};
		DialogController.setActive( param[0], assing ) ;
	}
		
	private void Event_Debug_Use_DummyBattleStage() 
	{
		// Flips the dummy battle stage flag; the dialog below shows the value after the flip.
		LoaderSetting.instance.Debug_Use_DummyBattleStage = ! LoaderSetting.instance.Debug_Use_DummyBattleStage ;
		
		// 選択結果表示。
		DialogController.setActive(
			new string[]{
				"info",
				String.Format( "Event_Debug_Use_DummyBattleStage @ {0}", LoaderSetting.instance.Debug_Use_DummyBattleStage ),
				"OK"
			},
			()=>{
				DialogController.setActive( isActive:false );
			}
		) ;
	}

	private void Event_GetDeviceToken()
	{
		var param = "debug@デバイストークン取得,OK".Split(',') ;
		Dictionary<DialogController.selector, DialogController.Customize>
		assing = new Dictionary<DialogController.selector, DialogController.Customize>(){
			{
				DialogController.selector.OPTION3,
				new DialogController.Customize(){
					text = param[1],
					action = ()=>{
						DialogController.setActive( isActive:false ) ;
					}
				}
			},
		};

		var deviceToken = PluginInterface.GetDeviceToken();
		// Bytes become uppercase hex without separators, so bytes 0A and 1B give "0A1B"; a null
		// token gives an empty string.
		var tokenText	= deviceToken != null ? BitConverter.ToString( deviceToken ).Replace( "-", "" ) : "" ;

		var message	= String.Format("あなたのデバイストークンは\n{0}\nです。", tokenText );

		DialogController.setActive(param[0], message, assing) ;
	}

	private void Event_Chara_TouchResponse()
	{
		// Flips the touch-motion setting and shows its new value in the dialog below.
		DevelopPlayerSettings.instance.isTouchMotions = !DevelopPlayerSettings.instance.isTouchMotions;
		
		DialogController.setActive(
			new string[]{
				"info",
				String.Format( "Event_Chara_TouchResponse @ {0}", DevelopPlayerSettings.instance.isTouchMotions ),
				"OK"
			},
			()=>{
				DialogController.setActive( isActive:false );
			}
		) ;
	}

	private void Event_Reload_Minimum()
	{
		// Five seconds is applied to the banner, gacha and asset-bundle check intervals alike.
		float reloadInterval 	= 5f;

		LoaderSetting.instance.BannerReloadInterval 			= reloadInterval;
		LoaderSetting.instance.GachaReloadInterval 				= reloadInterval;
		LoaderSetting.instance.setting_AssetBundleLoad.ASSETBUNDLE_CHECK_INTERVALTIME = reloadInterval;

		// check通信から再び行う.
		BackGroundFrame.next_state = new LLState_LoginCheck( LLState_LoginCheck.ProcessMode.None ) ;
	}
}

/// <summary>
/// Serializable record of an issued takeover ID: the uid, its code, and the expiration used to
/// decide whether the ID is still valid.
/// </summary>
[Serializable]
public class Savedata_OtherIdIssued : ISavedata 
{
	public string 	uid 			{ get; set; }
	public string 	code 			{ get; set; }
	public MyDateTime 	expiration	{ get; set; }
}
