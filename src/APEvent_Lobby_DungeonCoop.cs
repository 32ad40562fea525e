/*
 * Gathers the helper list's root and item template as they register, then builds one entry per
 * loaded helper through APEvent_Lobby_Dungeon.CreateListItems. Each copy carries its QuestCooper
 * as currentdata and gets a QuestCoopItem. A tap on an entry stores the helper as the dungeon's
 * current one and pushes a team select onto the panel history. The registered objects are kept in
 * a static map that all instances share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Helper (co-op) list: one entry per helper offered for the quest; picking one makes it the
/// quest's helper and opens the team select (the raid's for a raid).
/// </summary>
public class APEvent_Lobby_DungeonCoop : IAPEvent_Lobby_Dungeon {

	public enum objectType {
		None,
		Section_Label,
		Coop_List,
		Coop_Item,
		PrefabCard,
		PrefabDetail,
		Detail,
	}

	/// <summary>
	/// Only an instance without currentdata writes here, so the built entries, which hold data,
	/// never replace the template references.
	/// </summary>
	static Dictionary<objectType, GameObject> listObject = new Dictionary<objectType, GameObject> ();

	public static QuestCardInfo mQuestCardInfo;

	/// <summary>
	/// How the user knows this entry's helper.
	/// </summary>
	public FriendsMemberData member {
		get {
			QuestCooper cooper = currentdata as QuestCooper;
			// The helper's numeric type is cast straight to the enum, so a value with no matching
			// member passes through as it is; each get builds a new object.
			return cooper == null ? null : new FriendsMemberData { type = (FriendsMemberData.Type)cooper.type };
		}
	}

	public static GameObject getListObject (objectType type) {
		GameObject o;
		// The Unity bool check on o makes a destroyed object come back as null rather than as a
		// stale reference.
		return listObject.TryGetValue (type, out o) && o ? o : null;
	}

	public static GameObject getListObject (string typename) {
		return getListObject (MyRefretion.parseEnum<objectType> (typename));
	}

	/// <summary>
	/// The helper of the given entry (none without one) and the card and detail prefabs.
	/// </summary>
	public static FriendItemTelegram getFriendTelegram (IAPEvent_Lobby_Dungeon from = null) {
		return new FriendItemTelegram {
			frienddata = from == null ? APEvent_Lobby_Dungeon.current_cooper : from.currentdata as QuestCooper,
			prefabCard = getListObject (objectType.PrefabCard),
			prefabDetail = getListObject (objectType.PrefabDetail),
		};
	}

	/// <summary>
	/// Back from the helper list or its detail; true when one of them was shown.
	/// </summary>
	public static bool CheckCoopBack () {
		LLState_Lobby_Dungeon state = LocationEntityBase<BackGroundFrame>.getInstance ().getAdditionStateInstance<LLState_Lobby_Dungeon> ();
		if (state == null || (state.currentLobbyState != typeof(LLState_Lobby_DungeonCoop) && state.currentLobbyState != typeof(LLState_Lobby_DungeonCoopDetail))) {
			return false;
		}
		// The back flag is forced on so this back works even while the dungeon has back disabled,
		// and the caller's value is restored afterwards.
		bool flag = APEvent_Lobby_Dungeon.mSelectPrevEnable;
		APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
		APEvent_Lobby_Dungeon.mSelectPrevEnable = flag;
		return true;
	}

	void SetTarget_Coop (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		objectType type = MyRefretion.parseEnum<objectType> (splited[0]);
		if (currentdata == null) {
			listObject[type] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
		// The build waits for both the root and the template: whichever registers second triggers
		// it, because LoadCoopList returns early while either one, or the helper data, is missing.
		if (currentdata == null && (type == objectType.Coop_List || type == objectType.Coop_Item)) {
			LoadCoopList ();
		}
	}

	void LoadCoopList () {
		if (!getListObject (objectType.Coop_List) || !getListObject (objectType.Coop_Item) || ILoadJsonUserNlib<JsonData_QuestCooper, QuestCooper>.GetInstance () == null) {
			return;
		}
		var items = APEvent_Lobby_Dungeon.CreateListItems (new extraPanel_container<QuestCooper> {
			loaditem = objectType.Coop_Item,
			apevent = typeof(APEvent_Lobby_DungeonCoop),
			list_root_object = getListObject (objectType.Coop_List),
			origin_item_object = getListObject (objectType.Coop_Item),
			getCollection = () => ILoadJsonUserNlib<JsonData_QuestCooper, QuestCooper>.GetAll (),
		});
		foreach (GameObject item in items) {
			// CreateListItems has already added this class as each copy's handler, so each
			// QuestCoopItem is tied to its own entry's data.
			var entry = item.GetComponent<QuestCoopItem> () ?? item.AddComponent<QuestCoopItem> ();
			entry.Initialize (item.GetComponent<APEvent_Lobby_DungeonCoop> ());
		}
	}

	void Event_Select_EntryOf_Coop_Item () {
		QuestCooper cooper = currentdata as QuestCooper;
		if (cooper == null) {
			return;
		}
		APEvent_Lobby_Dungeon.current_cooper = cooper;
		// The raid team select is used only when the previous state was the raid top and a boss is
		// chosen; any other path goes to the normal team select.
		bool raid = APEvent_Lobby.checkOldState (APEvent_Lobby.state_name_RaidTop) && APEvent_Lobby_DungeonRaidTop.mCurrentBossList != null;
		APEvent_Lobby_Dungeon.changeDungeonState (raid ? typeof(LLState_Lobby_DungeonRaidTeamSelect) : typeof(LLState_Lobby_DungeonTeamselect), true);
	}

	void BtnEvent_Select_Back () {
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}
}
