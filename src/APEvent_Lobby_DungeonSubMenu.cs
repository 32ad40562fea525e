/*
 * Lists the sub quests of the quest in current_quest and records the pick. SetTarget_SubMenu
 * registers the list root and the item template; once both are known, LoadQuestList has
 * CreateListItems copy the template for each enabled sub quest of the same map and part, and the
 * same method fills each copy's name, level and stamina labels. Picking a copy stores it as
 * current_questsub and opens the co-op state on the panel history.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Quest list of the chosen map part: lists its sub quests; picking one goes on to the helper
/// (co-op) list.
/// </summary>
public class APEvent_Lobby_DungeonSubMenu : IAPEvent_Lobby_Dungeon {

	public enum objectType {
		None,
		Section_Label,
		Quest_List,
		Quest_Item,
		name,
		level,
		stamina,
	}

	public static GameObject mRootCamera { get; set; }

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	public static GameObject getListObject (objectType type) {
		GameObject o;
		return current != null && current.APEvent_Lobby_DungeonSubMenu_listObject.TryGetValue (type, out o) ? o : null;
	}

	/// <summary>
	/// The sub quests of the chosen quest (map and part), built again whenever the list is shown.
	/// </summary>
	public static void LoadQuestList () {
		// Until a quest is chosen and both parts are registered nothing is built, and any earlier
		// copies stay.
		if (current == null || current.current_quest == null || !getListObject (objectType.Quest_List) || !getListObject (objectType.Quest_Item)) {
			return;
		}
		QuestList quest = current.current_quest;
		APEvent_Lobby_Dungeon.CreateListItems (new extraPanel_container<QuestListSub> {
			loaditem = objectType.Quest_Item,
			apevent = typeof(APEvent_Lobby_DungeonSubMenu),
			loadtarget = "SetTarget_SubMenu",
			list_root_object = getListObject (objectType.Quest_List),
			origin_item_object = getListObject (objectType.Quest_Item),
			getCollection = () => QuestListSubTrn.mergeMaster ()
				.Where (c => c.Value.isEnabled && c.Value.mapId == quest.mapId && c.Value.partId == quest.partId)
				.ToDictionary (c => c.Key, c => c.Value),
		});
	}

	void SetTarget_SubMenu (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		objectType type = MyRefretion.parseEnum<objectType> (splited[0]);
		// Copies carry a sub quest in currentdata, so only the scene's own parts go into the
		// shared table.
		if (current != null && currentdata == null) {
			current.APEvent_Lobby_DungeonSubMenu_listObject[type] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
		QuestListSub sub = currentdata as QuestListSub;
		UILabel label = args.gameObject.GetComponentInChildren<UILabel> ();
		// Only copies have a sub quest, so only their labels are filled; for example, a part named
		// "level" shows sub.level.
		if (sub != null && label != null) {
			switch (type) {
			case objectType.name:
				label.text = sub.name;
				break;
			case objectType.level:
				label.text = sub.level.ToString ();
				break;
			case objectType.stamina:
				label.text = sub.stamina.ToString ();
				break;
			}
		}
		// The list is rebuilt only when the scene's own list parts register, not from a copy.
		if (currentdata == null && (type == objectType.Quest_List || type == objectType.Quest_Item)) {
			LoadQuestList ();
		}
	}

	void Event_Select_EntryOf_Quest_Item () {
		QuestListSub sub = currentdata as QuestListSub;
		if (sub == null || current == null) {
			return;
		}
		current.current_questsub = sub;
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonCoop), true);
	}

	void BtnEvent_Select_Back () {
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}
}
