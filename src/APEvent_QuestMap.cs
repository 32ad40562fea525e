using System.Linq;
using UnityEngine;

/// <summary>
/// Quest icons on the dungeon map, one per open quest of the current category; a tapped icon's
/// quest (currentdata) becomes the current one and its sub quest list opens.
/// </summary>
public class APEvent_QuestMap : IAPEvent_Lobby_Dungeon {

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	/// <summary>
	/// Builds the icons from the QuestIcon template under the map.
	/// </summary>
	public static void LoadQuestMap () {
		GameObject map, icon;
		if (current == null || APEvent_Lobby_Dungeon.current_categ == null ||
			!current.listMainObject.TryGetValue (APEvent_Lobby_Dungeon.objectMainType.Map, out map) ||
			!current.listObject.TryGetValue (APEvent_Lobby_Dungeon.objectType.QuestIcon, out icon)) {
			return;
		}
		string mapId = APEvent_Lobby_Dungeon.current_categ.mapId;
		APEvent_Lobby_Dungeon.CreateListItems (new extraPanel_container<QuestList> {
			loaditem = APEvent_Lobby_Dungeon.objectType.QuestIcon,
			apevent = typeof(APEvent_QuestMap),
			loadtarget = "SetTarget_QuestIcon",
			list_root_object = map,
			origin_item_object = icon,
			getCollection = () => QuestListTrn.mergeMaster ().Where (c => c.Value.isEnabled && c.Value.mapId == mapId).ToDictionary (c => c.Key, c => c.Value),
		});
		current.isMapIconInitialized = true;
	}

	void SetTarget_QuestIcon (VALVORIASendMessageTelegram args) {
		QuestList quest = currentdata as QuestList;
		UILabel label = args.gameObject.GetComponentInChildren<UILabel> ();
		if (quest != null && label != null && args.Parameter == APEvent_Lobby_Dungeon.objectType.Section_Label.ToString ()) {
			label.text = quest.name;
		}
	}

	void Event_Select_EntryOf_QuestIcon () {
		QuestList quest = currentdata as QuestList;
		if (quest == null || current == null) {
			return;
		}
		current.current_quest = quest;
		current.current_quest_apevent = this;
		current.Current_Icon_Position = transform;
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonSubMenu), true);
		APEvent_Lobby_DungeonSubMenu.LoadQuestList ();
	}
}
