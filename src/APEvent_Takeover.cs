/*
 * Runs the account takeover screen. Attach records the uid field, code field and animator. After
 * confirmation, ExecuteTakeover checks uid and code, deletes the local account, creates one and
 * logs in, then ends the takeover. On success it saves the returned user id, logs in again, starts
 * the takeover and shows a dialog whose closing wipes local save data and cleans the cache. Errors
 * show a message picked by status.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using ModalKeyboard;

public class APEvent_Takeover : AttachPrefabEvent_Base
{
	/// <summary>
	/// Static, so objects attached through one instance are visible to whichever instance handles a
	/// button.
	/// </summary>
	private static Dictionary <objectType, GameObject> objectList = new Dictionary<objectType, GameObject>();
	private enum objectType { uid, code, Animator }

	private ILocationLoaderOnState currentstate{ get { return LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance(typeof(LLState_Takeover)); } }

	void Attach(VALVORIASendMessageTelegram args)
	{
		// The trimmed parameter picks the slot, for example "code" maps to objectType.code; a
		// repeated name replaces the earlier object.
		objectType key = (objectType)(int)Enum.Parse(typeof(objectType), args.Parameter.Trim());
		objectList[key] = args.gameObject;
		if (key == objectType.Animator) {
			LocationEntityBase<Takeover>.getInstance().mAnimator = args.gameObject.GetComponent<ECC_Animator_Controll>();
		}
	}

	void Event_Select_Back()
	{
		// Without an animator, back does nothing; with one, the state is removed in the OUT
		// animation's callback.
		if (LocationEntityBase<Takeover>.getInstance().mAnimator != null) {
			LocationEntityBase<Takeover>.getInstance().mAnimator.setBool(ECC_Animator_Controll.types.OUT, () => {
				LocationEntityBase<BackGroundFrame>.RemoveLocation(currentstate);
			}, true);
		}
	}

	void Event_Select_Submit()
	{
		string uid = objectList[objectType.uid].GetComponentInChildren<UIInput>().value;
		string code = objectList[objectType.code].GetComponentInChildren<UIInput>().value;
		// An empty or whitespace-only uid or code stops here with no dialog.
		if (string.IsNullOrEmpty (uid) || string.IsNullOrEmpty (uid.Trim ()) ||
		    string.IsNullOrEmpty (code) || string.IsNullOrEmpty (code.Trim ())) {
			return;
		}
		var take_over_messages = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_Takeover.Event_Select_Submit").Split(',');

		string[] array = take_over_messages;

		Action buttonYesAction = () => {
			ExecuteTakeover();
		};

		DialogController.setActive (array, buttonYesAction, () => DialogController.setActive(false) );
	}

	private void ExecuteTakeover()
	{
		string uid = objectList[objectType.uid].GetComponentInChildren<UIInput>().value;
		string code = objectList[objectType.code].GetComponentInChildren<UIInput>().value;

		var take_over_messages = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_Takeover.ExecuteTakeover",uid, code).Split(',');

		// The confirmation closes and a waiting dialog stays until a result dialog closes it.
		DialogController.setActive (false);
		DialogController.setActive (take_over_messages,DialogRequestManager.Request.RequestType.waiting);
	
		// The check loader below runs first. Its success deletes the account and opens account
		// creation with LoginAction, which logs in and then runs this callback to add the end
		// loader.
		Action callback = () => {
			Debug.Log ("create account finish ");


			/// 引き継ぎIDの問い合わせ
			LoadJsons_TakeoverEnd loader = currentstate.location_instance.AddComponent<LoadJsons_TakeoverEnd> ();
			loader.uid = uid;
			loader.code = code;
			loader.OnErrorDelegete += OnMissmatched;
			loader.OnErrorDelegete += () => {
				loader.setLoaded(true);
			};
			loader.OnSucceedDelegete += OnSucceed; 

		};
		Action LoginAction = () => {
			// login
			Login(callback);
		};

		LoadJsons_TakeoverCheck check = currentstate.location_instance.AddComponent<LoadJsons_TakeoverCheck> ();
		check.uid = uid;
		check.code = code;

		check.OnErrorDelegete += OnMissmatched;
		check.OnErrorDelegete += () => {
			check.setLoaded(true);
		};
		check.OnSucceedDelegete += () => {
			Account.DeleteAll ();
			BackGroundFrame.additive_state = new LLState_CreateAccount (LoginAction, true);
		};
	}

	void OnSucceed()
	{
		Debug.Log ("takeover on succeed ");
		LoginCheckparams param = Account.Param;
		// takeover informations
		TakeOverEnd end = ILoadJsonUserNlib<JsonData_TakeoverEnd, TakeOverEnd>.GetInstance ().Get<TakeOverEnd> ("0");
		param.gameuser_id = end.gameuserId;
		Account.SaveAccount(param);
		Account.clearSession ();

		var take_over_messages = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_Takeover.OnSucceed").Split(',');
		// Runs when the final dialog closes: drops saved id, settings and Twitter data, skips the
		// boot frame and starts a cache clean with loading shown.
		Action toReboot = () => {
			SaveGame save = LocationDefault<BackGroundFrame>.getSaveInstance();
			save.Delete<Savedata_OtherIdIssued>();
			save.Delete<Savedata_OtherSettings>();
			save.Delete<Savedata_OtherTwitter>();
			LoaderSetting.SkipBootFrame = true;

			LoadBase.isLoadingObjectHiddenList.Clear();
			LoadBase.isLoading( true, "CleanCache" );
			UtilityAssetBundleLoading.CleanCache();
		};

		Action callback = () => {

			DialogController.setActive (false);

			DialogController.setActive( take_over_messages, () => {
				DialogController.setActive(false,toReboot);
			} );

		};

		Action StartTakeOverAction = () => {
			// execute takeover
			StartTakeOver(callback);
		};

		Login (StartTakeOverAction);
	}

	void OnMissmatched()
	{
		Debug.LogWarning ("takeover on error ");
		int word_number = 1;

		// LoadJsons_TakeoverCheck has priority error message
		var status = ( !ILoadJsonUserNlib<JsonData_TakeoverEnd, TakeOverEnd>.GetInstance() ) ? LoadJsons_TakeoverCheck.data_status : LoadJsons_TakeoverEnd.data_status;
		Debug.LogWarning("takeover . OnMissmatched : {0}, {1}", ILoadJsonUserNlib<JsonData_TakeoverEnd, TakeOverEnd>.GetInstance(), status);
		
		// Status 300002 yields {messages[0], messages[4], messages[2]}; 300001 picks index 3, and
		// any other status keeps index 1.
		switch (status) {
		case 300001: word_number = 3; break;
		case 300002: word_number = 4; break;
		}
		var messages = Messages.get (LocationEntityBase<BackGroundFrame>.getInstance().transform, "APEvent_Takeover.OnMissmatched").Split(',');
		var error_messages = new string[]{ messages[0], messages[word_number], messages[2] };

		Debug.Log ("word_number: {0}\nmessage: {1}",word_number,messages[word_number]);

		DialogController.setActive (false);
		DialogController.setActive (error_messages, () => DialogController.setActive(false) );
	}
	private void Login(Action callback)
	{
		/// LoginCheckparamsの更新
		LoadJsons_LoginCheckparams login_loader = currentstate.location_instance.AddComponent<LoadJsons_LoginCheckparams> ();
		
		QueboxCollection.createQueboxAndAddQue( "Login", () => (login_loader.isLoaded()), () => { callback(); } );
	}
	
	private void StartTakeOver(Action callback)
	{
		LoadJsons_TakeoverStart loader = currentstate.location_instance.AddComponent<LoadJsons_TakeoverStart>();

		QueboxCollection.createQueboxAndAddQue( "StartTakeOver", () => (loader.isLoaded()), () => { callback(); } );
	}
}
