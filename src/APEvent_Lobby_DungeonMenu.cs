/*
 * Registers the dungeon menu's parts in the shared dungeon data and switches to a child state for
 * each button through changeDungeonState.
 */
using UnityEngine;

/// <summary>
/// Dungeon menu: the ways from the map to the area select, the special dungeons and the raid.
/// </summary>
public class APEvent_Lobby_DungeonMenu : IAPEvent_Lobby_Dungeon {

	public enum objectType {
		None,
		Section_Label,
		Btn_Area,
		Btn_Daily,
		Btn_Kourin,
		Btn_Raid,
	}

	static LobbyDungeonCurrent current {
		get { return Lobby_Dungeon.getInstance () ? Lobby_Dungeon.getInstance ().currentData : null; }
	}

	public static GameObject getListObject (objectType type) {
		GameObject o;
		return current != null && current.APEvent_Lobby_DungeonMenu_listObject.TryGetValue (type, out o) ? o : null;
	}

	/// <summary>
	/// Parts are kept per type so that getListObject finds them, and a later part of the same type
	/// replaces the earlier one.
	/// </summary>
	void SetTarget_DungeonMenu (VALVORIASendMessageTelegram args) {
		string[] splited = args.Parameter.Split (',');
		if (current != null) {
			current.APEvent_Lobby_DungeonMenu_listObject[MyRefretion.parseEnum<objectType> (splited[0])] = args.gameObject;
		}
		if (splited.Length > 1) {
			args.gameObject.SetActive (bool.Parse (splited[1]));
		}
	}

	void BtnEvent_Select_Area () {
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonAreaSelectPopup), true);
	}

	void BtnEvent_Select_Daily () {
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonDaily), true);
	}

	void BtnEvent_Select_Kourin () {
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonKourin), true);
	}

	/// <summary>
	/// The raid top is opened with addpanel false because changeDungeonState puts it on the panel
	/// history itself, with the dungeon top under it when the history is empty.
	/// </summary>
	void BtnEvent_Select_Raid () {
		APEvent_Lobby_DungeonRaidTop.mBack2Back = true;
		APEvent_Lobby_Dungeon.changeDungeonState (typeof(LLState_Lobby_DungeonRaidTop), false);
	}

	void BtnEvent_Select_Back () {
		APEvent_Lobby_Dungeon.StaticEvent_Select_Prev ();
	}
}
