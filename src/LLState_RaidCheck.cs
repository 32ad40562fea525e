/*
 * Raid variant of the quest start: it uses map 0 and part 2 with no free deck, sends the
 * burning-battle type, and carries unique_id and use_point, which callQuestStart forwards. It
 * always uses the plain challenge master, then enters the quest or its event sequence. On failure
 * it removes itself and then runs errAct when one is given.
 */
using System;
using System.Linq;

public class LLState_RaidCheck : LLState_QuestCheck
{
	public LLState_RaidCheck(string unique_id, int use_point, int questid, int level = 1, QuestCooper helper = null, int deck = 1, Action errAct = null) 
	{
		int mapid = 0;
		int placeid = 2;
		int[] freeDeck = null;

		Debug.Log("call stage of   {0}-{1}-{2}, helper:{3}, level {4} deck {5}", mapid, placeid, questid, helper == null ? "none" : helper.userUid.ToString(), level ,deck);
		if (freeDeck!=null) Debug.Log("freeDeck :  {0}", string.Join("/", freeDeck.Select(c=>c.ToString()).ToArray()));
		// Marks the start as a raid so that callQuestEnd adds the raid-only parameters.
		APEvent_Lobby_DungeonRaidTop.mIsRaidBattle = true;
		LoadBase.isLoading (true, loadingHundle);
		callback = callback+(()=>{
			telegram = new QuestCheckTelegram(){
				type = (int)PartyQuest.QuestType.BURNING_BATTLE,
				mapid = mapid,
				partid = placeid,
				questid = questid,
				helper = helper.Clone(),
				quest_level = level,
				deck_id = deck,
				freeDeck = freeDeck,
				unique_id = unique_id,
				use_point = use_point,
			};
			callQuestStart(()=>{
				var ret = LoadJsons_QuestStart.getQuestStartResult();
				if (ret!=null) {
					telegram.challenge = LoadJsons_QuestRemuneAchivement.GetMaster(mapid, placeid, questid);
					telegram.QuestStartResultData = ret;
					var st = new LLState_Quest(telegram);
					var evst = new LLState_VSequence(telegram, st);
					if(evst.isEvent){
						BackGroundFrame.next_state = evst;
					}else{
						BackGroundFrame.next_state = st;
					}
				}
				else {
					LocationDefault<BackGroundFrame>.RemoveLocation(this);
					// Runs only on the failure path, after the state has been removed.
					if (errAct!=null) errAct();
				}
				LoadBase.isLoading (false, loadingHundle);
			});
		});
	}    
}
