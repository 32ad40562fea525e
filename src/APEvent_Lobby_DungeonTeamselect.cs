/*
 * Handles the team select's back and start buttons. Start reads the quest combine from the dungeon
 * handler and checks the owner's stamina against the sub quest's cost. It then hands the helper,
 * the deck and the quest ids to LLState_QuestCheck as the additive state.
 */
using UnityEngine;

/// <summary>
/// Team select of a quest: back, and the start of the chosen sub quest with the helper and the
/// team shown.
/// </summary>
public class APEvent_Lobby_DungeonTeamselect : IAPEvent_Lobby_Dungeon {

	public enum objectType {
		None,
		Section_Label,
		TeamSelect,
		Btn_Start,
		Btn_Back,
	}

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	public static GameObject getListObject (objectType type) {
		GameObject o;
		return current != null && current.APEvent_Lobby_DungeonTeamselect_listObject.TryGetValue (type, out o) ? o : null;
	}

	void SetTarget_Teamselect (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		if (current != null) {
			current.APEvent_Lobby_DungeonTeamselect_listObject[MyRefretion.parseEnum<objectType> (splited[0])] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
	}

	public virtual void Event_Select_Prev () {
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}

	/// <summary>
	/// Starts the quest; without the stamina it costs, the stamina recovery is offered instead.
	/// </summary>
	void Event_Select_Start () {
		// With no dungeon data, current_quest_combine is a new empty combine, so sub is null and
		// nothing starts.
		QuestDataCombine combine = APEvent_Lobby_Dungeon.current_quest_combine;
		QuestListSub sub = combine.sub;
		if (sub == null) {
			return;
		}
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		// A missing profile skips the check. For example, stamina 8 against a cost of 10 sends the
		// recovery message to the lobby handler and starts nothing.
		if (profile != null && profile.stamina < sub.stamina) {
			APEvent_Lobby lobby = BackGroundFrame.getInstance ().state.location_instance.GetComponentInChildren<APEvent_Lobby> ();
			if (lobby != null) {
				lobby.SendMessage (APEvent_Lobby.state_name_RecoverStaminaQuestBar, this);
			}
			return;
		}
		// Without a chosen helper, an empty one with a new leader is passed; without a team select
		// root, deck 1 is used.
		QuestCooper helper = APEvent_Lobby_Dungeon.current_cooper ?? new QuestCooper { inventoryLeader = new TrnMonster () };
		int deck = QuestTeamSelectRoot.instance != null ? QuestTeamSelectRoot.instance.nowDeckId : 1;
		if (current != null) {
			current.current_deck = deck;
		}
		// A combine without a category starts as type 0; mapId, partId and questId must be numeric
		// strings for int.Parse.
		int type = combine.categ == null ? 0 : combine.categ.type;
		BackGroundFrame.additive_state = new LLState_QuestCheck (type, int.Parse (sub.mapId), int.Parse (sub.partId), int.Parse (sub.questId), sub.level, helper, deck);
	}
}
