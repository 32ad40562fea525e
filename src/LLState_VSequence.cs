/*
 * Plays a scripted event sequence, then moves to a destination state. Init picks the event id from
 * its arguments and skips events already seen unless it is in tutorial. It stores a
 * Savedata_VSequence holding the event id and the destination type name. Resume rebuilds the
 * destination from that saved name. Execute ends at once when the event file is missing from the
 * release bundle or the id is 0, and otherwise loads the sequence location. Close runs the end
 * callbacks, records the event as seen, finishes the tutorial after its last id, and deletes the
 * save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MasterDataTable;

/// <summary>
/// Storage type for the SaveGameList that holds VSequenceLog entries.
/// </summary>
public class VSequenceLogSaveJsonData : SaveJsonData
{
}

/// <summary>
/// One entry for each event that has played; an entry with show set to true marks its id as seen
/// for isFirsttimeSequence.
/// </summary>
public class VSequenceLog
{
	public int id { get; set; }
	public bool show { get; set; }
}

/// <summary>
/// adv, tutorial, banner privew... など。
/// 前処理はToStateに任せる。
/// </summary>
public class LLState_VSequence : LLState_Base<VSequence>
{
	/// <summary>
	/// Destination after the sequence; when it is null, callStateEnd removes the additive sequence
	/// instance instead.
	/// </summary>
	protected ILocationLoaderOnState toState = null;
	/// <summary>
	/// Starts as a log only; Init appends the caller's callback, and it runs in Close and when the
	/// sequence config is missing.
	/// </summary>
	private Action endofsequence = ()=>{
		Debug.Log("call VSequene.endofsequence");
	};
	/// <summary>
	/// Read only in Init's numeric-argument branch, so it must be set before Init is called.
	/// </summary>
	public bool isCheckFirsttime;
	public int[] tutorialIds { get { return LoadJsons_MstTutorial.tutorialIds; } }

	/// <summary>
	/// Gets the eventid.
	/// 指定なしは0
	/// </summary>
	/// <value>The eventid.</value>
	int eventid{ get; set; }
	/// <summary>
	/// An event id of 0 means nothing will play; callers use this to decide whether to push the
	/// sequence at all.
	/// </summary>
	public bool isEvent {
		get {
			return this.eventid != 0;
		}
	}

	/// <summary>
	/// 再開用
	/// </summary>
	/// <param name="save">Save.</param>
	public LLState_VSequence(Savedata_VSequence save)
	{
		Resume(save);
	}

	/// <summary>
	/// ステートに遷移するに当たって共通項として必要な操作。
	/// テロップ表示
	/// </summary>
	/// <param name="num">Num.</param>
	/// <param name="tocallback">Tocallback.</param>
	/// <param name="isCheckSavedata">Is check savedata.</param>
	public LLState_VSequence(int num, Action tocallback, bool isCheckSavedata = false)
	{
		isCheckFirsttime = isCheckSavedata;
		Init(num, tocallback, null);
	}

	public LLState_VSequence(int num)
	{
		Init(num, null, null);
	}

	/// <summary>
	/// ステートに遷移するに当たって共通項として必要な操作。
	/// テロップ表示
	/// </summary>
	/// <param name="args">Args.</param>
	/// <param name="to">To.</param>
	public LLState_VSequence(object args, ILocationLoaderOnState to)
	{
		Init(args, null, to);
	}

	public LLState_VSequence(object args, Action tocallback, ILocationLoaderOnState to)
	{
		Init(args, tocallback, to);
	}

	/// <summary>
	/// データが存在しているのか。（事実上の最終部分判定）
	/// </summary>
	/// <returns><c>true</c>, if savedata was ised, <c>false</c> otherwise.</returns>
	public static bool isSavedata()
	{
		var save = getSavedata();
		return save!=null && !string.IsNullOrEmpty(save.state);
	}
	/// <summary>
	/// ADV再生中かどうか。
	/// ADV再開後クエスト中断した際の判定など考慮中。再開不可状態は消してるけど。
	/// </summary>
	/// <returns><c>true</c>, if ADV part was ised, <c>false</c> otherwise.</returns>
	public static bool isADVPart(out Savedata_VSequence adv)
	{
		// Also requires a positive event id, so a save with eventid 0 does not count as an ADV
		// part.
		adv = getSavedata();
		var judge = adv!=null && !string.IsNullOrEmpty(adv.state) && adv.eventid > 0;
		Debug.Log("LLState_VSequence. isAdv? {0} / {1} / {2}", judge, adv==null ? "empty" : adv.state, adv==null ? 0 : adv.eventid);
		return judge;
	}

	public static void DeleteSaveData()
	{
		LocationDefault<BackGroundFrame>.getSaveInstance().Delete<Savedata_VSequence>();
	}
	public static ILocationLoaderOnState getToState()
	{
		return LocationEntityBase<BackGroundFrame>.getInstance().getStateInstance<LLState_VSequence>() == null 
			? null
			: LocationEntityBase<BackGroundFrame>.getInstance().getStateInstance<LLState_VSequence>().toState;
	}
	/// <summary>
	/// Goes to the destination when there is one; otherwise removes an additive sequence state, as
	/// the banner path creates; otherwise only logs an error.
	/// </summary>
	public static void callStateEnd()
	{
		if (getToState() != null) {	
			Debug.Log("callStateEnd. endofsequence");
			BackGroundFrame.next_state = getToState();
		} else {
			var addState = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_VSequence>();
			if (addState != null) {
				Debug.Log("callStateEnd. RemoveLocation");
				LocationEntityBase<BackGroundFrame>.RemoveLocation(addState);
			} else {
				Debug.LogError("state 遷移先が正しく指定されていません");
			}
		}
	}

	public static bool isFirsttimeSequence(int eventId)
	{
		// Example: with a saved entry {id 5, show true}, the result is false for 5 and true for 6;
		// an empty list gives true for every id.
		SaveGameList<VSequenceLog, VSequenceLogSaveJsonData> save = SaveGameList<VSequenceLog, VSequenceLogSaveJsonData>.read ();
		return save.list.Where(c=>
			c.id == eventId && 
			c.show == true
		).Count () == 0;
	}

	public void SaveSequence(int eventId)
	{
		// Appends without checking for duplicates, so replaying an event adds another entry; the
		// first-time check needs only one.
		SaveGameList<VSequenceLog, VSequenceLogSaveJsonData> save = SaveGameList<VSequenceLog, VSequenceLogSaveJsonData>.read ();
		save.list.Add (new VSequenceLog () {id = eventId, show=true});
		SaveGameList<VSequenceLog, VSequenceLogSaveJsonData>.store (save);
		Debug.Log ("! SaveSequence: {0}", eventId);
	}

	public static void CallVSequenceFromBanner(BannerList banner, GameObject gameObject, Action exec)
	{
		exec += () => {
			Debug.LogWarning("<color=#ff0000>VSequenec postaction exec!</color>");
		};
		bool isCheckSavedata = true;
		int eventnum = 0;
		// Only a SubCategory that parses to a number above 1000 starts a sequence; "1001" plays,
		// while "1000" or "abc" run exec directly.
		if (!string.IsNullOrEmpty(banner.SubCategory) && int.TryParse(banner.SubCategory, out eventnum)  && eventnum > 1000) {
			// Hides the banner object, the profile and the footer while the sequence plays;
			// postexec restores them and then runs exec.
			Action preaction = ()=>{
				gameObject.SetActive(false);
				ParameterUserProfile.SetVisibilty(false);
				LobbyFooterController.SetVisibilty(false);
			};
			Action postexec = ()=>{
				gameObject.SetActive(true);
				ParameterUserProfile.SetVisibilty(true);
				LobbyFooterController.SetVisibilty(true);
				exec();
			};
			// Checking saved data makes an already-seen event give eventid 0, so exec runs at once
			// and nothing is hidden.
			var s = new LLState_VSequence(int.Parse(banner.SubCategory), postexec, isCheckSavedata);
			if(s.isEvent){
				preaction();
				BackGroundFrame.additive_state = s;
			}else{
				exec();
			}
		}else{
			exec();
		}
	}


	void Init(object args, Action tocallback = null, ILocationLoaderOnState to = null)
	{
		// The first branch compares against the Type object itself, not against an instance; with
		// empty tutorial ids the event id stays at its default of 0.
		toState = to;
		//Gets the eventid from args.
		if(args == typeof(LLState_LoginCheck))
		{
			if(tutorialIds != null && tutorialIds.Length > 0) {
				eventid = (isFirsttimeSequence(tutorialIds[0])) 
					? tutorialIds[0] 
					: 0;
			}else{
				Debug.LogError("tutorialIds is null !" );
			}	
		}
		else if(args is QuestCheckTelegram)
		{
			var telegram = (QuestCheckTelegram)args;
			eventid = VSequence.parseEventIdFromQuest (telegram);
			// In tutorial the parsed event is kept even if it was seen, and a step named "ADV"
			// plus the id is recorded.
			if(Account.IsTutorial){
				Account.AddTutorialStep("ADV"+eventid);
			}else if(!isFirsttimeSequence(eventid)){
				eventid = 0;
			}
		}
		else // LLState_BannerList 
		{
			// Other arguments are parsed from their text, and a non-numeric value makes int.Parse
			// throw.
			eventid = int.Parse(args.ToString());
			if(isCheckFirsttime && !isFirsttimeSequence(eventid)){
				eventid = 0;
			}
		}
		Debug.Log("VSequence.Awake ...{0}/ {1}", eventid, to);
		// A null callback is replaced with an empty action, so endofsequence stays callable.
		endofsequence += tocallback ?? (()=>{});
		// めんどいので保存します。
		Debug.Log("save Savedata_VSequence");
		SaveGame save = LocationDefault<BackGroundFrame>.getSaveInstance();
		// The stored state is the destination's type name, which Resume parses with Enum.Parse
		// against StateType, so only destinations named like its members can be resumed.
		save.Store<Savedata_VSequence>(
			new Savedata_VSequence() {
				eventid = this.eventid, 
				state = this.toState == null 
					? null
					: this.toState.GetType().ToString(),
				questtelegram = args as QuestCheckTelegram
			}
		);
	}

	/// <summary>
	/// Member names must match destination class names exactly, because Resume maps saved type
	/// names onto them.
	/// </summary>
	public enum StateType {
		LLState_LoginCheck,
		LLState_Lobby,
		LLState_Quest,
		LLState_Lobby_Dungeon,
		LLState_Lobby_DungeonRaidTop,
		LLState_Opening,
	}

	void Resume(Savedata_VSequence save)
	{
		var state_type = (StateType)Enum.Parse(typeof(StateType), save.state);
		Action callback = () => {};
		// Default destination; the LLState_Lobby case keeps this login check because its branch
		// sets nothing.
		ILocationLoaderOnState state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.None);
		switch (state_type)
		{
		case StateType.LLState_LoginCheck:
			state = new LLState_LoginCheck(LLState_LoginCheck.ProcessMode.AssetBundleWaiting);
			break;
		case StateType.LLState_Lobby:
			break;
		case StateType.LLState_Quest:
			state = new LLState_Quest(save.questtelegram);
			break;
		case StateType.LLState_Lobby_Dungeon:
			// Resuming into the dungeon lobby sets the quest-continue flag and the
			// previous-selection flag.
			callback = () => {
				APEvent_Lobby_Dungeon.isQeustContinue = true;
				APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
			};
			state = new LLState_Lobby(typeof(LLState_Lobby_Dungeon), callback);
			break;
		case StateType.LLState_Lobby_DungeonRaidTop:
			callback = () => {};
			state = new LLState_Lobby(typeof(LLState_Lobby_DungeonRaidTop), callback);
			break;
		case StateType.LLState_Opening:
			state = new LLState_Opening();
			break;
		}
		this.toState = state;
		this.eventid = save.eventid;
	}


	public static Savedata_VSequence getSavedata()
	{
		return LocationDefault<BackGroundFrame>.getSaveInstance().Read<Savedata_VSequence>();
	}

	public override void Close()
	{
		// Order: end callbacks, mark the event as seen, finish the tutorial when this is the last
		// tutorial id, delete the save, clear the UI, then close the base; Last throws if
		// tutorialIds is empty.
		endofsequence();
		SaveSequence (eventid);
		if(tutorialIds.Last(it => true) == eventid) 
		{
			Account.FinishTutorial(true);
			Account.AddTutorialStep(Account.tutorialstep.FinishTutorial);
		}
		
		DeleteSaveData();
		LocationEntityBase<VSequence_UI>.ClearLocation();
		base.Close();
	}

	public string eventname()
	{
		// Ids at or above VSequence.event_eventid_zone use the event name format, and lower ids
		// the ordinary one; both formats receive the type name and the id.
		if (eventid >= VSequence.event_eventid_zone) {
			return string.Format (VSequence.event_name_format, typeof(VSequence).Name, eventid);
		} else {
			return string.Format (VSequence.name_format, typeof(VSequence).Name, eventid);
		}
	}
	public string getEventFileName()
	{
		return string.Format (LoaderSetting.apiname[LoaderSetting.pathType.VSequence], string.Empty, eventname());
	}
	
	/// <summary>
	/// Built in Execute: it hooks endofsequence and callStateEnd to a missing config so the
	/// sequence still ends, passes the event id on, and registers a message table keyed by the
	/// instance's type name.
	/// </summary>
	public Action preAction;
	public override void Execute()
	{
		//１：事前にファイルが存在するか検査 ダウンロード時など、ファイル漏れの可能性あり。
		if (LoaderSetting_Method.IS_RELEASE_BUNDLE) {
			bool isExists = false;
			UnityEngine.AssetBundle ab = AssetBundleDLFromXML.instance.table (LoaderSetting.bundlename[LoaderSetting.pathType.VSequence]);
			if(ab && ab.Contains(getEventFileName()))
			{
				isExists = true;
			}
			if (!isExists) {
				Debug.Log ("file missing skip in eventid ...{0}", eventid);
				callStateEnd ();
				return;
			}
		}
		if(eventid == 0){
			Debug.Log ("call LLState_VSequence.callStateEnd @eventid:{0}", eventid);
			callStateEnd();
			return;
		}
		//continue Seqsence.
		preAction = (()=>{

			if(VSequence.getInstance() == null){
				Debug.LogError("empty vseqence");
				return;
			}
			VSequence.getInstance ().OnMissingConfig += endofsequence;
			VSequence.getInstance ().OnMissingConfig += callStateEnd;
			VSequence.getInstance().eventid = eventid;
			var key = VSequence.getInstance ().GetType ().ToString ();
			Messages.setTable (key, new Message_jaAdv (VSequence.getInstance()));
		});
		VSequence.LoadLocation<LoadXmls_VSequencesetting> (callback);
		LoadBase.isLoadingTipsClear ();
	}

	public override void OnBackButton ()
	{
		// Back opens the log view instead of leaving the sequence.
		APEvent_VSequence_UI.StaticEvent_The_Touch_LogView ();
	}


	/// <summary>
	/// スプラッシュからの途中再開
	/// </summary>
	public static void dialogResumeGame(Savedata_VSequence s)
	{
		// The message is split on commas, and entries 2 and 3 become the button labels, so it
		// needs at least four comma-separated parts.
		string[] getWord = Messages.get (LocationDefault<BackGroundFrame>.getInstance ().transform, "LLState_VSequence.dialogResumeGame").Split(',');
		var param = new Dictionary<DialogController.selector, DialogController.Customize> {
			{
				DialogController.selector.left,
				new DialogController.Customize { 
					text = getWord[2],//"はい",
					action = () => {
						DialogController.setActive(false);
						if(Account.IsTutorial)
						{
							// In tutorial the tutorial quest assets are loaded before the saved
							// sequence resumes.
							var assetlistInTutorial = AssetBundleDLFromXML.getAssetOnQuest_Tutorial().Select(c=> c.name).ToArray ();
							AssetBundleDLFromXML.LoadFromKeys(assetlistInTutorial, ()=>{
								BackGroundFrame.next_state = new LLState_VSequence (s);
							},true);
						}
						else
						{						
							BackGroundFrame.next_state = new LLState_VSequence (s);
						}
					}
				}
			},{
				DialogController.selector.right,
				new DialogController.Customize { 
					text = getWord[3],//"いいえ",
					action = () => {
						DialogController.setActive(false);
						// Declining deletes the save, so the resume prompt is not offered from
						// that record again.
						DeleteSaveData();

					}
				}
			}
		};
		DialogController.setActive(getWord , param);
	}
}

/// <summary>
/// Resume record: the destination type name, the event id and, for quests, the telegram used to
/// rebuild LLState_Quest.
/// </summary>
public class Savedata_VSequence
{
	public QuestCheckTelegram questtelegram;
	public string state;
	public int eventid;
}
