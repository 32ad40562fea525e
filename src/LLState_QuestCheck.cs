/*
 * Prepares a quest before play: starts a fresh party quest, resumes a saved quest, or retries by
 * posting the quest end. The start and retry constructors append their work to the inherited
 * callback. The start path fills a QuestCheckTelegram, attaches loader components through
 * callQuestStart, and waits in a queue until both loaders report loaded. It then picks the
 * challenge data and switches to the quest state, or to an event sequence that leads into it.
 * FreeBattle runs a login check first and then adds a start-path instance. The shared
 * loadingHundle turns the loading indicator on and off.
 */
using System;
using System.Linq;
using UnityEngine;
using MasterDataTable;

public class LLState_QuestCheck : LLState_Base<DummyLocation>
{
	/// <summary>
	/// Assigned inside the deferred callbacks; callQuestStart and callQuestEnd read their request
	/// fields from it, so it must be set before either runs.
	/// </summary>
	public QuestCheckTelegram telegram;
	/// <summary>
	/// The same handle object is passed when the loading indicator is turned on and when it is
	/// turned off, which pairs the two calls.
	/// </summary>
	public object loadingHundle = "LLState_QuestCheck.Loading";

	public LLState_QuestCheck() 
	{ 
	}

	/// <summary>
	/// パーティクエストスタート
	/// </summary>
	/// <param name="mapid">Mapid.</param>
	/// <param name="placeid">Placeid.</param>
	/// <param name="questid">Questid.</param>
	public LLState_QuestCheck(int questtype, int mapid, int placeid, int questid, int level = 1, QuestCooper helper = null, int deck = 1, int[] freeDeck = null) 
	{
		Debug.Log("call stage of   {0}-{1}-{2}, helper:{3}, level {4} deck {5}", mapid, placeid, questid, helper == null ? "none" : helper.userUid.ToString(), level ,deck);	
		if (freeDeck != null) {
			Debug.Log ("freeDeck :  {0}", string.Join ("/", freeDeck.Select (c => c.ToString ()).ToArray ()));
		}
		// Clears the raid flag for ordinary quests; LLState_RaidCheck sets the same flag to true
		// instead.
		APEvent_Lobby_DungeonRaidTop.mIsRaidBattle = false;
		LoadBase.isLoading (true, loadingHundle);
		// Appending to the inherited callback defers building the telegram and the start call
		// until that callback runs, not during construction.
		callback = callback+(()=>{
			telegram = new QuestCheckTelegram(){
				type = questtype,
				mapid = mapid,
				partid = placeid,
				questid = questid,
				helper = helper.Clone(),
				quest_level = level,
				deck_id = deck,
				freeDeck = freeDeck,
			};
			callQuestStart(()=>{
				var ret = LoadJsons_QuestStart.getQuestStartResult();
				if (ret!=null) {
					ResumeGame.Event_SaveGame_Store(ResumeGame.SavePoint.QuestCheckStart);
					// Tutorial and forced battles take the challenge master as it is; the
					// forced-battle flag is cleared so that it applies to one start only.
					if(Account.IsTutorial)
					{
						telegram.challenge = LoadJsons_QuestRemuneAchivement.GetMaster(mapid, placeid, questid);
					}
					else if (PlayerGuide.getInstance() != null && PlayerGuide.getInstance().isForcingBattle)
					{
						PlayerGuide.getInstance().isForcingBattle = false;
						telegram.challenge = LoadJsons_QuestRemuneAchivement.GetMaster(mapid, placeid, questid);
					}
					else
					{
						// Finds the merged quest entry whose ids match, comparing them as strings
						// (mapid 3 matches "3"); the break stops at the first match, and with no
						// match telegram.challenge stays unchanged.
						foreach (var qs in QuestListSubTrn.mergeMaster()) 
						{
							if(qs.Value.mapId == mapid.ToString() && qs.Value.partId == placeid.ToString() && qs.Value.questId == questid.ToString())
							{
								var mst = LoadJsons_QuestRemuneAchivement.GetMaster(mapid, placeid, questid);
								var challenge = LoadJsons_QuestRemuneAchivement.GetMaster(mapid, placeid, questid);
								
								// Cleared medals are applied in the order gold (level 3), silver
								// (level 2), bronze (level 1), one call for each flag that is set.
								if(qs.Value.challengeFlags.gold){
									challenge.setAlreadyClearValue(new QuestTresure(){level=3});
								}
								if(qs.Value.challengeFlags.silver){
									challenge.setAlreadyClearValue(new QuestTresure(){level=2});
								}
								if(qs.Value.challengeFlags.bronze){
									challenge.setAlreadyClearValue(new QuestTresure(){level=1});
								}
								telegram.challenge = challenge;
								break;
							}
						}
					}
					
					telegram.QuestStartResultData = ret;
					// Building the sequence state decides whether an event comes first; when
					// isEvent is true the sequence plays and then goes to st, otherwise the quest
					// starts directly.
					var st = new LLState_Quest(telegram);
					var evst = new LLState_VSequence(telegram, st);
					if(evst.isEvent){
						BackGroundFrame.next_state = evst;
					}else{
						BackGroundFrame.next_state = st;
					}
				}
				else {
					// A null start result removes this state from the background frame instead of
					// moving to a quest.
					LocationDefault<BackGroundFrame>.RemoveLocation(this);
				}
				// Runs on both the success and the failure path, so the indicator that was turned
				// on in the constructor is always turned off here.
				LoadBase.isLoading (false, loadingHundle);
			});
		});
	}

	/// <summary>
	/// Quest再開
	/// </summary>
	/// <param name="save">Save.</param>
	public LLState_QuestCheck(Savedata_QuestMainMenu save)
	{
		BackGroundFrame.next_state = new LLState_Quest(save);
	}

	/// <summary>
	/// パーティクエストリトライ
	/// </summary>
	/// <param name="quest">Quest.</param>
	/// <param name="nextAction">Next action.</param>
	public LLState_QuestCheck(Quest quest, Action nextAction)
	{
		// The current quest state is read at construction time, before the deferred callback runs,
		// and supplies the start result that is kept.
		var state = LocationDefault<BackGroundFrame>.getInstance ().state as LLState_Quest;
		LoadBase.isLoading(true, loadingHundle);
		callback = callback+(() => {
			quest.questtelegram.onclear = true;
			// Keeps the earlier start result, or an empty one, so that callQuestEnd can read its
			// instanceId.
			quest.questtelegram.QuestStartResultData = state.questtelegram.QuestStartResultData ?? new QuestStartResult();
			telegram = quest.questtelegram;
			LoadBase.isLoading(false, loadingHundle);
			callQuestEnd(nextAction);
		});
	}

	/// <summary>
	/// クエストスタートAPI経由
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void callQuestStart(Action _callback)
	{
		// Copies the request fields from telegram onto a new start loader, which is attached to
		// the location's game object.
		var load_jsons = ((MonoBehaviour)LocationEntityBase<DummyLocation>.getInstance()).gameObject.AddComponent<LoadJsons_QuestStart>();
		load_jsons.map_id = telegram.mapid;
		load_jsons.part_id = telegram.partid;
		load_jsons.quest_id = telegram.questid;
		load_jsons.deck_id = telegram.deck_id;
		load_jsons.unique_id = telegram.unique_id;
		load_jsons.use_point = telegram.use_point;
		load_jsons.helper_ids.Add (telegram.helper.gameuserId);

		//トレジャーログ
		ILoadJsonUserDefault<QuestRemuneAchivement> load_jsonschallenge = ILoadJsonUserDefault<QuestRemuneAchivement>.GetInstance();
		// An existing treasure-log loader is reused only when its first entry's map id matches the
		// current quest category index as text; otherwise it is destroyed and rebuilt.
		if (load_jsonschallenge && load_jsonschallenge.GetAll().Count() > 0) {
			int mapid = load_jsonschallenge.GetAll().First().Value.mapId;
			if(mapid.ToString() != APEvent_Lobby_Dungeon.current_quest_combine.categ.index)
			{
				GameObject.DestroyImmediate(load_jsonschallenge);
				load_jsonschallenge = null;
			}
		}
		// A new loader goes on the Lobby object when a lobby exists, and otherwise on the location
		// object.
		if (!load_jsonschallenge) {
			if(Lobby.getInstance())
			{
				load_jsonschallenge = ((MonoBehaviour)Lobby.getInstance()).gameObject.AddComponent<LoadJsons_QuestRemuneAchivement> ();
			}
			else
			{
				load_jsonschallenge = ((MonoBehaviour)LocationEntityBase<DummyLocation>.getInstance()).gameObject.AddComponent<LoadJsons_QuestRemuneAchivement>();
			}
		}

		//レスポンスが返ってくるまでループ
		Func<bool> debuglog = () => { return true; };
		// Queued check that fires _callback once both the start loader and the treasure-log loader
		// report loaded.
		QueboxCollection.createQueboxAndAddQue (
			"callQuestStart",
			()=> {
				return load_jsons.isLoaded() && load_jsonschallenge.isLoaded() && debuglog();
			},
			()=> {
				_callback();
			}
		);
	}

	/// <summary>
	/// クエストエndAPI経由
	/// </summary>
	/// <param name="_callback">Callback.</param>
	void callQuestEnd(Action _callback)
	{
		// Builds the quest end request from the stored start instance id and the telegram, which
		// is shared with the loader rather than copied.
		var load_jsons = ((MonoBehaviour)LocationEntityBase<DummyLocation>.getInstance()).gameObject.AddComponent<LoadJsons_QuestEnd>();
		load_jsons.send_instanceId = telegram.QuestStartResultData.instanceId;
		load_jsons.telegram = this.telegram;
		// Records the owner profile before the quest end, presumably for a before-and-after
		// level-up comparison.
		load_jsons.telegram.mProfileLevelUpBefore = ParameterUserProfile.OwnerProfile;
		telegram.ChallengeQuestData.Join(ref load_jsons);
		//RAIDバトルのみのパラメータ
		if (APEvent_Lobby_DungeonRaidTop.isRaidBattle()) {
			load_jsons.unique_id = Quest.getInstance().questtelegram.unique_id;
			load_jsons.battle_id = Quest.getInstance().questtelegram.QuestStartResultData.raidStatus.raidBattleId;
			load_jsons.boss_damage = Quest.getInstance().questtelegram.boss_damage;
		}
		QueboxCollection.createQueboxAndAddQue (
			"callQuestEnd", 
			() => {
				return load_jsons.isLoaded();
			},
			() => {
				_callback();
			}
		);
	}

	/// <summary>
	/// Quests the free battle.
	/// </summary>
	/// <param name="mapid">Mapid.</param>
	/// <param name="partid">Partid.</param>
	/// <param name="questid">Questid.</param>
	public static void FreeBattle(int mapid, int partid, int questid, int quest_level, int[] inventoryIds)
	{
		string loaderhundle = "APEvent_BootFrame.LoginAndLoadStage";
		Action callback = (()=>{
			LoadBase.isLoading (false, loaderhundle);
			var type = PartyQuest.QuestType.FREE;
			// Any id or level of zero or below is raised to 1; for example, mapid 0 becomes 1 and
			// questid -5 becomes 1.
			int _mapid = (mapid <= 0) ? 1: mapid;
			int _questid = (questid <= 0) ? 1: questid;
			int _partid = (partid <= 0) ? 1: partid;
			int _level = (quest_level <= 0) ? 1: quest_level;
			// A blank helper with an empty leader monster gives the start path a non-null helper
			// to clone and read ids from.
			var helper = new QuestCooper ();
			helper.inventoryLeader = new TrnMonster ();
			BackGroundFrame.additive_state = new LLState_QuestCheck ((int)type, _mapid, _partid, _questid, _level, helper, deck: 1, freeDeck: inventoryIds);
		});
		// Order: the loading indicator goes on, then a login check is added, and its action runs
		// the callback that turns loading off and adds the quest check.
		LoadBase.isLoading (true, loaderhundle);
		var state = new LLState_LoginCheck (LLState_LoginCheck.ProcessMode.None);
		state.execute_action = (() => {
			LLState_LoginCheck.execute_locationAction (callback);
			LoadBase.isLoadingTipsClear ();
		});
		BackGroundFrame.additive_state = state;
	}
}
