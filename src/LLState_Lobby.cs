/*
 * Runs the lobby screen as a location-loader state that owns a set of tab sub-states (home,
 * dungeon, gacha, monster, shop, other, tutorial name) and switches which one is active. Execute
 * chains callbacks: it reloads the owner and monster managers and waits until every active
 * additive sub-state reports finished progress. It then lifts the loading mask, jumps to a
 * requested start state or the default home handler, loads the remaining tab states and checks for
 * newly opened quest maps and quests. Progress checks are cached once per frame on the Lobby
 * instance, and the static awakestate links the constructor, Execute and isJumpToLobbyState. The
 * back button goes through dialogs, info panels, shop pages and dungeon panels before falling back
 * to home or leaving the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;

public class LLState_Lobby : LLState_Base<Lobby>
{

	/// <summary>
	/// Sub-states loaded first: Execute puts this list into additive_state_list before anything
	/// else, so home is built with its constructor flag set to true.
	/// </summary>
	ILocationLoaderOnState[] awake_states = new ILocationLoaderOnState[] {
		new LLState_Lobby_Home (true)
	};
	
	/// <summary>
	/// Tab sub-states, each built with false. callAwakeState may swap an entry for a fresh
	/// instance, and loadStateAll loads any entry not yet instantiated.
	/// </summary>
	ILocationLoaderOnState[] normal_states = new ILocationLoaderOnState[] {
		new LLState_Lobby_Home (false),
		new LLState_Lobby_Dungeon (false),
		new LLState_Lobby_Gasha (false),
		new LLState_Lobby_Monster (false),
		new LLState_Lobby_Shop (false),
		new LLState_Lobby_Other (false)

	};

	ILocationLoaderOnState[] extra_states = new ILocationLoaderOnState[] {
		new LLState_Lobby_TutorialName (true)
	};


	/// <summary>
	/// Shared by every instance: the constructor overwrites it, and Execute overrides it for
	/// tutorial steps 3 and 4.
	/// </summary>
	public static System.Type awakestate = null;

	/// <summary>
	/// Message name sent to the APEvent_Lobby component when no awake state is set.
	/// </summary>
	public string default_state_call_method = "Event_Select_Home";

	public float callbak_waittime = 0.1f;

	/// <summary>
	/// Maps a requested type to the tab recorded as current, so a purchase screen leaves the shop
	/// tab as currentChildState.
	/// </summary>
	Dictionary<System.Type, System.Type> setsubstates = new Dictionary<System.Type, System.Type> () {
		{typeof(LLState_Purchase), typeof(LLState_Lobby_Shop)},
		{typeof(PurchaseSelectProduct), typeof(LLState_Lobby_Shop)}
	};

	private ILocationLoaderOnState[] _states = null;
	/// <summary>
	/// Built once, on first use, from awake, normal and extra states in that order, keeping the
	/// first instance per type. The home instance built with true wins and its false twin is
	/// dropped, leaving seven entries. Later changes to normal_states do not show up here once it
	/// is cached.
	/// </summary>
	private ILocationLoaderOnState[] states { get {
			if(this._states == null) {
				var dic = new Dictionary<System.Type, ILocationLoaderOnState> ();
				foreach (var i in awake_states.Concat (normal_states).Concat (extra_states).ToArray()) {
					if(!dic.ContainsKey (i.GetType ())) {
						dic.Add (i.GetType (), i);
					}
				}
				this._states = dic.Values.ToArray ();
			}
			return this._states;
	} }

	/// <summary>
	/// One-shot hook: OnSetNextState calls it and then resets it to an empty action.
	/// </summary>
	public System.Action OnSetNextStateAction = () => {};

	/// <summary>
	/// A non-null action is appended to the inherited callback. The state, even null, replaces the
	/// static awakestate.
	/// </summary>
	public LLState_Lobby (
		System.Type state = null,
		System.Action action = null
		)
	{
		if(action != null) {
			this.callback += action;
		}
		awakestate = state;
	}

	/// <summary>
	/// When back leaves a tab, additive states of these types are left untouched. Any other
	/// additive state receives OnBackButton and keeps the lobby on its current tab.
	/// </summary>
	static List<System.Type> backbutton_safe_state = new List<Type>() {
		typeof(LLState_LoadingOfNetwork), 
		typeof(LLState_Lobby_Home),

		typeof(LLState_Lobby_Dungeon),

		typeof(LLState_Lobby_Gasha),

		typeof(LLState_Lobby_Monster),

		typeof(LLState_Lobby_Shop),

		typeof(LLState_Lobby_Other),

		typeof(LLState_Lobby_DungeonAreaSelectPopup),

		typeof(LLState_Lobby_DungeonCoop),
		typeof(LLState_Lobby_DungeonCoopDetail),

		typeof(LLState_Lobby_DungeonMenu),
		typeof(LLState_Lobby_DungeonRemuneration),
		typeof(LLState_Lobby_DungeonSubMenu),
		typeof(LLState_Lobby_DungeonTeamselect),

		typeof(LLState_Lobby_DungeonDaily),
		typeof(LLState_Lobby_DungeonKourin),

		typeof(LLState_Lobby_DungeonRaidTop),
		typeof(LLState_Lobby_DungeonRaidTeamSelect),
		typeof(LLState_Lobby_DungeonRaidHistory),
		typeof(LLState_Lobby_DungeonRaidRanking),


		typeof(LLState_Purchase),
		typeof(LLState_PurchaseLaw),
		typeof(LLState_PurchaseHistory),
		typeof(LLState_PurchaseSelectProduct),
		typeof(LLState_PurchasePassBookHistory),

		typeof(LLState_Lobby_TutorialName), 
	};

	public override ILocationLoaderOnState[] subStateArray()
	{
		return states;
	}

	public override void changeSubState (System.Type t)
	{
		changeLobbyState (t);

	}

	/// <summary>
	/// A sub-state whose instance BackGroundFrame has not loaded is touched only when it is the
	/// target: it becomes the additive state and is activated. For loaded sub-states, the target is
	/// activated and the others are deactivated. The dungeon tab is the exception and stays active
	/// when the target is the daily, kourin or raid top screen.
	/// </summary>
	public void changeLobbyState (System.Type t) {
		foreach (var i in states) {
			if (LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance(i.GetType()) == null) {
				if (i.GetType () == t) {
					BackGroundFrame.additive_state = i;
					ParameterUserProfile.SetVisibilty (true);
					LobbyFooterController.SetVisibilty (true);
					currentChildState = t;
					i.callActive ();
				}
			} else {
				if (i.GetType () == t) {
					ParameterUserProfile.SetVisibilty (true);
					LobbyFooterController.SetVisibilty (true);
					currentChildState = t;
					i.callActive ();
				} else if (
					(
						i.GetType () == typeof(LLState_Lobby_Dungeon) &&
						(
							t == typeof(LLState_Lobby_DungeonDaily) ||
							(
								t == typeof(LLState_Lobby_DungeonKourin)
							) ||
							(
								t == typeof(LLState_Lobby_DungeonRaidTop)
							)
						)
					)
				) {
					
				}
					else 
						i.callNonActive ();
			}
			// Checked on every pass of the loop. For a mapped type, the mapped tab therefore
			// overrides whatever the loop set.
			if (setsubstates.ContainsKey (t)) {
				ParameterUserProfile.SetVisibilty (true);
				LobbyFooterController.SetVisibilty (true);
				currentChildState = setsubstates [t];
			}
		}
	}

	/// <summary>
	/// Counts consecutive evaluations that found all active sub-states finished. Only the sixth one
	/// in a row (count 6 &gt; max 5) returns success.
	/// </summary>
	static int progressfinish_count =0;
	static int progressfinish_count_max = 5;
	public static bool isProgressFinishAll () {
		return _isProgressFinishAll ();
	}

	/// <summary>
	/// Kept on the Lobby instance. Without one, reads give 0 and writes are dropped.
	/// </summary>
	static int checkframe { get { return !LocationEntityBase<Lobby>.getInstance () ? 0 : LocationEntityBase<Lobby>.getInstance ().progressfinishall_checkframe; } set {
			if(LocationEntityBase<Lobby>.getInstance ())
				LocationEntityBase<Lobby>.getInstance ().progressfinishall_checkframe = value;
		}}
	/// <summary>
	/// With no Lobby instance, reads give 9999, which is nonzero and so counts as not finished.
	/// </summary>
	static int checkresult { get { return !LocationEntityBase<Lobby>.getInstance () ? 9999 : LocationEntityBase<Lobby>.getInstance ().progressfinishall_checkresult; } set {
			if(LocationEntityBase<Lobby>.getInstance ())
				LocationEntityBase<Lobby>.getInstance ().progressfinishall_checkresult = value; 
		}}

	/// <summary>
	/// Result codes: 4000 means the lobby itself is not finished, 3000 no additive collection, 2000
	/// an active sub-state still loading, 1000 not yet stable or not the lobby state, 0 done. A
	/// second call in the same frame returns the cached result without advancing the counter.
	/// Example: if all states are finished on frames 10 through 15, frames 10 to 14 give 1000 and
	/// frame 15 gives 0.
	/// </summary>
	static bool _isProgressFinishAll () {
		if(checkframe == Time.frameCount) {
			return checkresult == 0;
		}
		checkframe = Time.frameCount;

		if(!LocationEntityBase<Lobby>.getInstance ().isProgressFinish) {
			checkresult = 4000;
			return checkresult == 0;
		}

		var loadingitems = new List<ILocationLoaderOnState>();

		var states = LocationEntityBase<BackGroundFrame>.getInstance ().state as LLState_Lobby;
		if (states != null) {
			if(LocationEntityBase<BackGroundFrame>.getInstance ().additive_state_collect == null) {
				checkresult = 3000;
				return checkresult == 0;
			}
			var target = LocationEntityBase<BackGroundFrame>.getInstance ().additive_state_collect;
			// Only sub-states whose location object exists and is activeSelf are checked. Null
			// entries are skipped.
			var states_ = target.Where (c => {
				if(c == null)
					return false;
				var instance = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance (c.GetType ());
				return instance != null && instance.location_instance != null && instance.location_instance.activeSelf;
			}).ToList();
			foreach(var i in states_) {
				if (i.location_hundler != null) {
					if(i.location_hundler.isProgressFinish) {
						loadingitems.Add(i);
					}
				}
			}
			// An empty active list also passes (0 >= 0). A single unfinished state resets the
			// streak to zero.
			if(loadingitems.Count >= states_.Count) {
				checkresult = (++progressfinish_count <= progressfinish_count_max) ?   1000 : 0;
			}
			else {
				checkresult = 2000;
				progressfinish_count = 0;
			}
			return checkresult == 0;
		}
		// Reached when the frame's current state is not a lobby. It reports not finished but
		// leaves the counter unchanged.
		checkresult = 1000;
		return checkresult == 0;
	}


	public override void Close()
	{
		base.Close ();
	}



	/// <summary>
	/// True only when the pending start state is exactly T.
	/// </summary>
	public static bool isJumpToLobbyState<T>() where T : class {
		if(awakestate == null)
			return false;
		return awakestate == typeof(T);
	}

	public override void ExecutePreAction ()
	{
		// Render settings are switched to normal before the base pre-action runs.
		LoadJsons_SceneRenderSettings.Set (SceneRenderSettings.keys.normal);
		base.ExecutePreAction ();
	}

	/// <summary>
	/// The handle is unique per instance. Waits until no load is running, then queues only the
	/// normal states that still have no instance, so tabs already built are not loaded again.
	/// </summary>
	private void loadStateAll(System.Action act) {
		string hundle = GetHashCode()+".callback5";
		QueboxCollection.createQueboxAndAddQue (hundle, () => {
			return !LoadBase.isLoading ();
		}, () => {
			BackGroundFrame.additive_state_list = normal_states.Where(c =>
				LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance (c.GetType ()) == null
			).ToList();
			act.Invoke();
		});
	}

	/// <summary>
	/// If the start state is one of the tabs, a new instance is built with true through reflection,
	/// replaces the array entry and is switched to. Otherwise the type, such as
	/// LLState_Lobby_MonsterHensei, is switched to directly. The callback runs straight after the
	/// change in both cases.
	/// </summary>
	private void callAwakeState (System.Action callback) {
		for (int i = 0; i < normal_states.Count(); i++) {
			var state = normal_states.ElementAt (i);
			if (state.GetType () == awakestate) {
				state = (ILocationLoaderOnState)MyRefretion.createInstance (awakestate, new object[] { true });
				Debug.Log ("*1. set new lobby state : {0}" ,state);
				normal_states [i] = state;
				APEvent_Lobby_ChildBase.changeState (state.GetType ());
				callback ();
				return;
			}
		}
		Debug.Log ("*2. set new lobby state : {0}", awakestate);
		APEvent_Lobby_ChildBase.changeState (awakestate);
		callback ();
	}


	/// <summary>
	/// Uses a fixed handle. It waits until a Lobby instance exists, then runs the coroutine on that
	/// instance.
	/// </summary>
	public void checkQuestOpenInfo () {
		string hundle = "checkQuestOpenInfo";
		QueboxCollection.createQueboxAndAddQue (hundle, () => {
			return LocationEntityBase<Lobby>.getInstance ();
		}, () => {
			LocationEntityBase<Lobby>.getInstance ().StartCoroutine (QuestInfoExecutionCoroutine ());
		});
	}
 
	public IEnumerator QuestInfoExecutionCoroutine () {

		// Skips the whole check while the player guide is missing, hacked or running.
		if(!LocationEntityBase<PlayerGuide>.getInstance () || LocationEntityBase<PlayerGuide>.getInstance ().isEventHack || APEvent_PlayerGuide.IsPlayerGuideExec ()) {
			Debug.LogWarning ("checkQuestOpenInfo return ...PlayerGuide working.");
			yield break;
		}

		// Polls one frame at a time until the message table and all six quest category, quest and
		// sub-quest tables exist and are loaded.
		Func<bool> isReady = () => {
			return
				LocationEntityBase<Lobby>.getInstance () && LocationEntityBase<Lobby>.getInstance ().Messagetable != null && LocationEntityBase<Lobby>.getInstance ().Messagetable.isLoaded () &&
				ILoadJsonUserDefault<QuestCategList>.GetInstance () &&  ILoadJsonUserNlib<JsonData_QuestCategTrn, QuestCategTrn>.GetInstance() &&
				ILoadJsonUserDefault<QuestList>.GetInstance () &&  ILoadJsonUserNlib<JsonData_QuestListTrn, QuestListTrn>.GetInstance() &&
				ILoadJsonUserDefault<QuestListSub>.GetInstance () &&  ILoadJsonUserNlib<JsonData_QuestListSubTrn, QuestListSubTrn>.GetInstance() &&
				ILoadJsonUserDefault<QuestCategList>.GetInstance ().isLoaded () && ILoadJsonUserNlib<JsonData_QuestCategTrn, QuestCategTrn>.GetInstance().isLoaded() &&
				ILoadJsonUserDefault<QuestList>.GetInstance ().isLoaded () && ILoadJsonUserNlib<JsonData_QuestListTrn, QuestListTrn>.GetInstance().isLoaded() &&
				ILoadJsonUserDefault<QuestListSub>.GetInstance ().isLoaded () && ILoadJsonUserNlib<JsonData_QuestListSubTrn, QuestListSubTrn>.GetInstance().isLoaded();
		};
		while(!isReady()) {
			yield return true;
		}
			
		string messageformat = "checkQuestOpenInfo.common";
		float screenmasktime = 1.0f;

		var questinfosave = SaveGameList<QuestInfo, QuestInfoListJson>.read ();

		// The mask key comes from the message array's hash. Closing the dialog hides it and
		// releases that same mask.
		Action<string[]> executeMessage = (ms) => {
			string eventdelegatehash = "checkQuestOpenInfo" + ms.GetHashCode ().ToString ();
			OneTimeMaskManager.InMask (eventdelegatehash, screenmasktime);
			DialogController.setActive (ms, () => {
				DialogController.setActive (false);

				OneTimeMaskManager.OutMask (eventdelegatehash, screenmasktime);
			});
		};

		var categ = new List<QuestCategList> ();

		// Maps with id 0 or 1 never count as newly opened.
		Func<QuestCategList, bool> isEnableCateg = (c) => {
			return c.isEnabled && c.mapId != "0" && c.mapId != "1";
		};

		QuestCategTrn.mergeMaster().Select(c=>c.Value).ToList().ForEach ((c) => {
			if(isEnableCateg(c)) {
				// A map counts as new when no saved QuestInfo has its mapId.
				if(questinfosave.list.Count() == 0 || questinfosave.list.All (s => s.mapId != c.mapId)) {
					categ.Add (c);
				}
			}
		});

		if(categ.Count > 0) {
			var messageloader = LocationEntityBase<Lobby>.getInstance ().gameObject.GetComponent<LoadJsons_QuestMessage> ();
			if (messageloader == null)
				messageloader = LocationEntityBase<Lobby>.getInstance ().gameObject.AddComponent<LoadJsons_QuestMessage> ();
			while (!messageloader.isLoaded ()) {
				yield return true;
			}
			var table = messageloader.getTargetList (QuestMessage.targetname.map);

			// The message is split on commas and slot 1 is replaced with the newline-joined names,
			// so the text must have at least two fields.
			var message = Messages.get(LocationEntityBase<Lobby>.getInstance ().transform, messageformat).Split (',');
			message[1] = string.Join ("\n", categ.Select (c => QuestMessage.getmessage(table, c)).ToArray());

			executeMessage (message);
		}
		else {
			Debug.Log ("checkQuestOpenInfo : new category is nothing");
		}

		var quests = new List<QuestList> ();

		Func<QuestList, bool> isEnableQuest = (c) => {
			// Excludes map 0 entirely and part 1 of map 1.
			return c.isEnabled && c.mapId != "0" && !(c.mapId == "1" && c.partId == "1");
		};

		Func<QuestList, bool> isAdditive = (c) => {
			return isEnableQuest(c) && (questinfosave.list.Count() == 0 || questinfosave.list.All (s => s.mapId != c.mapId || s.partId != c.partId));
		};

		QuestListTrn.mergeMaster().Select(c=>c.Value).ToList().ForEach ((c) => {
			if(isEnableQuest(c)) {
				// A quest counts as new when no saved entry has the same mapId and partId pair.
				if(questinfosave.list.Count() == 0 || questinfosave.list.All (s => s.mapId != c.mapId || s.partId != c.partId)) {
					quests.Add (c);
				}
			}
		});



		// Each new map other than the currently targeted one also gets a placeholder part 1 entry.
		// Example: new map "5" with current map "3" adds {mapId "5", partId "1"} to the announced
		// quests.
		string currentcateg = ((ILoadJsonUserDefault<QuestList>.GetInstance () as LoadJsons_QuestList).target_quest_data as QuestList).categ.mapId;
		categ.ForEach (c=>{
			if(c.mapId != currentcateg) {
				quests.Add (new QuestList{mapId = c.mapId, partId="1"});
			}
		});

		if(quests.Count > 0) {

			var messageloader = LocationEntityBase<Lobby>.getInstance ().gameObject.GetComponent<LoadJsons_QuestMessage> ();
			if (messageloader == null)
				messageloader = LocationEntityBase<Lobby>.getInstance ().gameObject.AddComponent<LoadJsons_QuestMessage> ();

			while (!messageloader.isLoaded ()) {
				yield return true;
			}

			var table = messageloader.getTargetList (QuestMessage.targetname.quest);
			var message = Messages.get(LocationEntityBase<Lobby>.getInstance ().transform, messageformat).Split (',');
			message[1] = string.Join ("\n", quests.Select (c => QuestMessage.getmessage(table, c)).ToArray());

			executeMessage (message);

		}
		else {
			Debug.Log ("checkQuestOpenInfo : new quest is nothing");
		}

		// Categories are saved with their partId also used as questId, so the same map is not
		// announced again.
		categ.ForEach (c => {
			questinfosave.list.Add (new QuestInfo { mapId = c.mapId, partId = c.partId, questId = c.partId });
		});

		quests.ForEach (c => {
			questinfosave.list.Add (new QuestInfo { mapId = c.mapId, partId = c.partId, questId = c.partId });
		});

		// Writes only when something new was found.
		if(categ.Count > 0 || quests.Count > 0) {
			SaveGameList<QuestInfo, QuestInfoListJson>.store (questinfosave);
		}
		yield break;
	}

	/// <summary>
	/// Waits one second and for loading to end, then turns the gacha object off for one frame and
	/// back on.
	/// </summary>
	static IEnumerator _cngGacha () {
		yield return new WaitForSeconds (1f);
		while (LoadBase.isLoading ()) {
			yield return true;
		}
		if (LocationEntityBase<Lobby_Gasha>.getInstance ()) {
			LocationEntityBase<Lobby_Gasha>.getInstance ().gameObject.SetActive (false);
			yield return true;
			LocationEntityBase<Lobby_Gasha>.getInstance ().gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// tutorial step 3 or 4 from the player guide redirects the start state. The loading flag and
	/// mask share one handle so callback3 can release both.
	/// </summary>
	public override void Execute()
	{
		
		int sw = APEvent_PlayerGuide.SetHomeTutorialPlayerGuide ();
		LocationEntityBase<PlayerGuide>.getInstance ().HackCheck ();

		string hundle = "LLState_Lobby.Execute.callback";
		LoadBase.isLoading (true, hundle);
		ScreenMaskController.setActive (true, hundle);
		// Runs last: sends the queued log and starts the quest-open check.
		System.Action callback4 = () => {
			Debug.Log ("Execute.callback   ... sendlog");
			Logger.GetInstance ().SendLog ();

			checkQuestOpenInfo();
		};
		// Clears tips and the mask, loads the home character, applies the tutorial redirect, then
		// either jumps to awakestate or sends the default message. After that it loads the
		// remaining tabs.
		System.Action callback3 = () => {
			Debug.Log ("Execute.callback   ... mask open");
			LoadBase.isLoadingTipsClear ();

			ScreenMaskController.setActive (false, hundle);
			LoadBase.isLoading (false, hundle);

			LocationEntityBase<Lobby_Home>.getInstance ().Load_HomeCharacter ();

			switch(sw) {
			case 3:
				APEvent_PlayerGuide.tutorialSetAutoDeck2Action (() => {
				});
				awakestate = typeof(LLState_Lobby_MonsterHensei);
				break;

			case 4:
				APEvent_PlayerGuide.tutorialSetAutoDeck2Action (() => {
				});
				awakestate = typeof(LLState_Lobby_Dungeon);
				break;
			}


			if (awakestate != null) {
				callAwakeState (() => {
					loadStateAll (() => {
						Debug.LogWarning("changeState @ {0}", awakestate);
					});
				});
			} else {
				var state = LocationEntityBase<BackGroundFrame>.getInstance ().state.location_instance.GetComponentInChildren<APEvent_Lobby> ();
				if (state != null) {
					state.SendMessage (default_state_call_method);
				}
				loadStateAll (() => {
				});
			}

			callback4 ();
		};

		// Captured by the closures below. cb6 sets it either at once, after a login check, or once
		// both managers finish reloading.
		bool isManagerLoaded = false;
		System.Action callback2 = () => {
			BackGroundFrame.additive_state_list = awake_states.ToList ();

			System.Action cb6 = () => {
				isManagerLoaded = true;
			};

			Debug.Log ("BackGroundFrame.getInstance().laststate? {0}", LocationEntityBase<BackGroundFrame>.getInstance().laststate);
			// The managers are reloaded unless the lobby was entered straight from the login
			// check.
			if(LocationEntityBase<BackGroundFrame>.getInstance().laststate.GetType () != typeof(LLState_LoginCheck)) {

				isManagerLoaded = false;
				OwnerProfileManager.Reload (true);
				MonsterManager.Reload (false);

				string hundle2 = GetHashCode () + ".callback2.5";
				QueboxCollection.createQueboxAndAddQue (hundle2, () => {
					return
						LocationEntityBase<OwnerProfileManager>.getInstance () && LocationEntityBase<OwnerProfileManager>.getInstance().isFinishReload() &&
						LocationEntityBase<MonsterManager>.getInstance () && LocationEntityBase<MonsterManager>.getInstance().isFinishReload()
						;
				}, cb6);
			}
			else {
				Debug.Log ("...skip .Reload at  MonsterManager & OwnerProfileManage");
				ParameterUserProfile.OwnerProfile = ParameterUserProfile.OwnerProfile;
				cb6();
			}
		};

		// Appended to the inherited callback. It waits until all progress is finished and the
		// managers are loaded before callback3 lifts the mask.
		this.callback += () => {
			Debug.Log ("start ...post load of character");
			if(LocationEntityBase<Lobby>.getInstance ().setMask) {
				OneTimeMaskManager.InMask(LocationEntityBase<Lobby>.getInstance ().setMask, 0f);
			}
			string hundle2 = GetHashCode () + ".callback2";
			QueboxCollection.createQueboxAndAddQue (hundle2, () => {
				return isProgressFinishAll () && isManagerLoaded != false;
			}, () => {
				callback3();
			});
		};
		// Runs at once, so the initial additive list and manager reloads are set up before
		// base.Execute.
		callback2 ();

		base.Execute ();
	}


	static System.Type lobby_default_state { get { return typeof(LLState_Lobby_Home); } }


	/// <summary>
	/// Per-frame guard. It returns true to block when there is no Lobby or a change was already
	/// recorded this frame. Otherwise it records t and the frame and returns false.
	/// </summary>
	public static bool isChangeStateNow (object t) {
		if(!LocationEntityBase<Lobby>.getInstance () ) {
			Debug.LogWarning ("OnBackButton return  ... null Lobby.GetInstance");
			return true;
		}
		if(LocationEntityBase<Lobby>.getInstance ().changeStateFrame == Time.frameCount) {
			Debug.LogWarning ("OnBackButton return  ... same frame @ {0} / {1} / {2} / {3}", LocationEntityBase<Lobby>.getInstance ().changestate, null, LocationEntityBase<Lobby>.getInstance ().changeStateFrame, Time.frameCount);
			return true;
		}
		LocationEntityBase<Lobby>.getInstance ().changestate = t.ToString();
		LocationEntityBase<Lobby>.getInstance ().changeStateFrame = Time.frameCount;
		Debug.LogWarning ("....OnBackButton @{0} / {1} / {2} / {3}", LocationEntityBase<Lobby>.getInstance ().changestate, null, LocationEntityBase<Lobby>.getInstance ().changeStateFrame, Time.frameCount);
		return false;
	}

	public override void OnBackButton ()
	{
		if(isChangeStateNow (typeof(MasterInputManager)))
			return;

		// Clears the frame recorded just above.
		LocationEntityBase<Lobby>.getInstance ().changeStateFrame = 0;
		bool goodbye = false;


		Debug.Log ("1. lobby.OnBackButton check@ {0}, {1}", currentChildState, lobby_default_state);

		// Handling order: an active VSequence cancels, then the first active dialog closes, then
		// the first active info panel goes back, then tab-specific pages. Anything left over
		// leaves the tab.
		var dialogs = UnityEngine.Object.FindObjectsOfType<IMultiDialog> ();
		var infoPanels = UnityEngine.Object.FindObjectsOfType<IMultiInfoPanel> ();

		var dialogs_active = dialogs.Where (s => s.gameObject.activeInHierarchy).ToArray ();
		var infoPanels_active = infoPanels.Where (s => s.gameObject.activeInHierarchy).ToArray ();
		if ((LocationEntityBase<VSequence>.getInstance () && LocationEntityBase<VSequence>.getInstance ().gameObject.activeInHierarchy)) {
			Debug.Log ("backbutton cansel @VSequence ");
		} else if (dialogs_active.Length > 0) {
			dialogs_active [0].gameObject.SendMessage ("CloseDialog");
		} else if (infoPanels_active.Length > 0) {
			infoPanels_active [0].gameObject.SendMessage ("OnBackButton");
		} else if (currentChildState == typeof(LLState_Lobby_Gasha)) {

			goodbye = true;

		} else if (currentChildState == typeof(LLState_Lobby_Shop)) {

			// Each shop sub-page gets an event component added and is sent its back event. With
			// none open, the shop tab is left.
			if (LocationEntityBase<PurchaseLaw>.getInstance ()) {
				LocationEntityBase<PurchaseLaw>.getInstance ().gameObject.AddComponent<APEvent_PurchaseLaw> ().SendMessage ("Event_Select_Back");
			} else if (LocationEntityBase<PurchaseHistory>.getInstance ()) {
				LocationEntityBase<PurchaseHistory>.getInstance ().gameObject.AddComponent<APEvent_PurchaseHistory> ().SendMessage ("Event_Select_Back");
			} else if (LocationEntityBase<PurchasePassBookHistory>.getInstance ()) {
				LocationEntityBase<PurchasePassBookHistory>.getInstance ().gameObject.AddComponent<APEvent_PurchasePassBookHistory> ().SendMessage ("Event_Select_Back");
			} else {
				goodbye = true;
			}


		} else if (currentChildState == typeof(LLState_Lobby_Dungeon)) {

			// A true result from the coop or raid check ends handling. Otherwise the previous
			// dungeon panel is restored if one exists.
			if(APEvent_Lobby_DungeonCoop.CheckCoopBack()){
			}else if(APEvent_Lobby_DungeonRaidTop.CheckRaidTopBack()){
			}else if(APEvent_Lobby_Dungeon.havePrevPanel ()){
				APEvent_Lobby_Dungeon.prevDungeronState ();
			} else {
				goodbye = true;
			}
		} else {
			goodbye = true;
		}
		// Additive states outside the safe list are sent back and keep the current tab. With none,
		// home returns out of the lobby and any other tab goes to home.
		if (goodbye) {
			List<System.Type> additives = new List<Type>();
			foreach (var i in LocationEntityBase<BackGroundFrame>.getInstance ().additive_state_collect) {
				if(!backbutton_safe_state.Contains(i.GetType())) {
					additives.Add (i.GetType());
					i.OnBackButton ();
				}
			}
			Debug.Log ("2. lobby.OnBackButton check@ {0}, {1}, {2}", currentChildState, lobby_default_state, additives.Count);

			if(additives.Count > 0) {
				APEvent_Lobby_ChildBase.changeState (currentChildState);
			}
			else if (currentChildState == lobby_default_state) {
				APEvent_Lobby.Static_Event_Select_Return ();
			} else {
				APEvent_Lobby_ChildBase.changeState (lobby_default_state);
			}
		}
	}

	/// <summary>
	/// Runs the one-shot hook and clears it before the base transition, so it fires only once.
	/// </summary>
	public override void OnSetNextState()
	{
		OnSetNextStateAction ();
		OnSetNextStateAction = () => {};
		base.OnSetNextState ();
	}

}
