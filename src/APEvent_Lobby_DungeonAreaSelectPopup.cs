/*
 * Builds the area popup's list and applies a pick. SetTarget_AreaSelect records each named part in
 * the shared dungeon data; once the list root and the item template are both known,
 * CreateListItems copies the template for each enabled category, and each copy's parts come back
 * here to fill its name label. A tap on a copy makes its category the current map and returns to
 * the map.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Area (category) select popup: lists the open categories; picking one shows its map on the dungeon's map screen.
/// </summary>
public class APEvent_Lobby_DungeonAreaSelectPopup : IAPEvent_Lobby_Dungeon {

	public enum objectType {
		None,
		Section_Label,
		Area_List,
		Area_Item,
		name,
	}

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	public static GameObject getListObject (objectType type) {
		GameObject o;
		return current != null && current.APEvent_Lobby_DungeonAreaSelectPopup_listObject.TryGetValue (type, out o) ? o : null;
	}

	void SetTarget_AreaSelect (VALVORIASendMessageTelegram args) {
		// Parameter is the part name with an optional ",true" or ",false" for its active state;
		// for example, "Area_Item,false" registers and hides the template.
		string[] splited = args.Parameter.Split (',');
		objectType type = MyRefretion.parseEnum<objectType> (splited[0]);
		if (current != null) {
			current.APEvent_Lobby_DungeonAreaSelectPopup_listObject[type] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
		if (type == objectType.name && currentdata is QuestCategList) {
			args.gameObject.GetComponentInChildren<UILabel> ().text = (currentdata as QuestCategList).name;
		}
		// The list is built when the second of the two parts registers, whichever order they come
		// in.
		if ((type == objectType.Area_List || type == objectType.Area_Item) && getListObject (objectType.Area_List) && getListObject (objectType.Area_Item)) {
			APEvent_Lobby_Dungeon.CreateListItems (new extraPanel_container<QuestCategList> {
				loaditem = objectType.Area_Item,
				apevent = typeof(APEvent_Lobby_DungeonAreaSelectPopup),
				loadtarget = "SetTarget_AreaSelect",
				list_root_object = getListObject (objectType.Area_List),
				origin_item_object = getListObject (objectType.Area_Item),
				getCollection = () => QuestCategTrn.mergeMaster ().Where (c => c.Value.isEnabled).ToDictionary (c => c.Key, c => c.Value),
			});
		}
	}

	void Event_Select_EntryOf_Area_Item () {
		QuestCategList categ = currentdata as QuestCategList;
		if (categ == null || current == null) {
			return;
		}
		// Event_Select_ChangeCategory reads current_categ_index, so it must be set first; it
		// reloads nothing when the map equals changed_last_category's.
		current.current_categ_index = categ.mapId;
		if (current.current_categ_button) {
			current.current_categ_button.text = categ.name;
		}
		APEvent_Lobby_Dungeon.Event_Select_ChangeCategory ();
		// Back to the map itself, not to the panel the popup was opened from (an event map would show its category again).
		PanelChangeControllerCollection.Reset ();
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}

	void BtnEvent_Select_Back () {
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}
}
