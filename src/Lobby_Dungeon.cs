/*
 * Holds the dungeon screen's state for one session. AutoComponentPostAction builds a
 * LobbyDungeonCurrent from the last-played quest info and wraps its map, part and quest ids into
 * one QuestDataCombine. It then adds the quest category and list loaders to the main Lobby object
 * and passes that combine to the list loaders. OnDestroy drops the state and resets the
 * panel-change controllers. LobbyDungeonCurrent is a serializable set of selections and GameObject
 * lookups that the dungeon screen event handlers read and write.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Lobby_Dungeon : Lobby_Basic<Lobby_Dungeon>
{

	public System.Action OnCallActive = ()=>{};
	public System.Action OnCallNonActive = ()=>{};
	/// <summary>
	/// Editor context-menu action that logs APEvent_Lobby_Dungeon's static combine, not
	/// currentData.
	/// </summary>
	[ContextMenu("getcurrentdata")]
	void getcurrentdata()
	{
		Debug.LogWarning("current_quest_combine : {0}",APEvent_Lobby_Dungeon.current_quest_combine);
		Debug.LogWarning("categ : {0}",APEvent_Lobby_Dungeon.current_quest_combine.categ);
		Debug.LogWarning("quest : {0}",APEvent_Lobby_Dungeon.current_quest_combine.quest);
		Debug.LogWarning("sub : {0}",APEvent_Lobby_Dungeon.current_quest_combine.sub);
	}
	
	
	public List<PanelChangeContainer> throughState = new List<PanelChangeContainer>();
	public List<PanelChangeContainer> prevPanelCollection = new List<PanelChangeContainer>();
	public LobbyDungeonCurrent currentData;

	public GameObject bannerbox;

	public APEvent_Lobby_Dungeon.BannerentryState	setbannerentry = APEvent_Lobby_Dungeon.BannerentryState.none;
	public GameObject LoadQuestMapFieldCoroutineHundle;

	public GameObject valvoRiaQuestMapLoader = null;

	public override void AutoComponentPostAction()
	{
		// Fresh state on every call; LoadJsons_QuestLastInfo.GetInfo must return non-null, since
		// its mapId is read at once.
		currentData = new LobbyDungeonCurrent ();
		this.currentData.lastInfo = LoadJsons_QuestLastInfo.GetInfo ();
		this.currentData.current_categ_index = this.currentData.lastInfo.mapId;

		// The same three ids go into every part, and the category index is the map id, so the list
		// loaders start at the last-played quest.
		currentData.changed_last_category = new QuestDataCombine {
			categ = new QuestCategList{
				index = currentData.lastInfo.mapId,
				mapId = currentData.lastInfo.mapId,
				partId = currentData.lastInfo.partId,
				questId = currentData.lastInfo.questId,
			},
			quest = new QuestList{
				mapId = currentData.lastInfo.mapId,
				partId = currentData.lastInfo.partId,
				questId = currentData.lastInfo.questId,
			},
			sub = new QuestListSub{
				mapId = currentData.lastInfo.mapId,
				partId = currentData.lastInfo.partId,
				questId = currentData.lastInfo.questId,
			}
		};
		// Loaders are attached to the Lobby object, not this one.
		GameObject lobby = LocationEntityBase<Lobby>.getInstance().gameObject;
		
		// Each loader is added only when missing, so a loader that already exists keeps its
		// earlier category and is not given the new combine.
		if (!lobby.GetComponent<LoadJsons_QuestCategList>())
			lobby.AddComponent<LoadJsons_QuestCategList>();
		if (!lobby.GetComponent<LoadJsons_QuestCategTrn>())
			lobby.AddComponent<LoadJsons_QuestCategTrn>();

		if (!lobby.GetComponent<LoadJsons_QuestList>())
			lobby.AddComponent<LoadJsons_QuestList>().setCategory(currentData.changed_last_category);
		if (!lobby.GetComponent<LoadJsons_QuestListTrn>())
			lobby.AddComponent<LoadJsons_QuestListTrn>().setCategory(currentData.changed_last_category);
		if (!lobby.GetComponent<LoadJsons_QuestListSub>())
			lobby.AddComponent<LoadJsons_QuestListSub>().setCategory(currentData.changed_last_category);
		if (!lobby.GetComponent<LoadJsons_QuestListSubTrn>())
			lobby.AddComponent<LoadJsons_QuestListSubTrn>().setCategory(currentData.changed_last_category);

		base.AutoComponentPostAction ();
	}

	void OnDestroy()
	{
		currentData = null;
		// Clears this screen's data and resets the panel-change controller collection when the
		// object is destroyed.
		PanelChangeControllerCollection.Reset ();
	}
}

[Serializable] public class LobbyDungeonCurrent
{
	public int current_deck;
	public QuestCooper current_cooper;
	public Dictionary<string,QuestCategList> categories = new Dictionary<string,QuestCategList>();

	[SerializeField] QuestDataCombine _current_quest_combine = new QuestDataCombine();
	/// <summary>
	/// Each read refills the same instance from the static current category and this object's quest
	/// and sub, so anyone holding it sees later selections.
	/// </summary>
	public QuestDataCombine current_quest_combine {
		get {
			_current_quest_combine.categ = APEvent_Lobby_Dungeon.current_categ;
			_current_quest_combine.quest = current_quest;
			_current_quest_combine.sub = current_questsub;
			return _current_quest_combine;
		}
	}

	public string current_categ_index;
	public QuestCategList current_categ_event;
	/// <summary>
	/// Falls back to "1" when no last info has been set.
	/// </summary>
	public string categ_default{get{return ( lastInfo == null)?"1":lastInfo.mapId;}}
	public QuestLastInfo lastInfo;
	public UILabel current_categ_button;
	public QuestDataCombine changed_last_category;
	public QuestList current_quest;
	public QuestListSub current_questsub;
	
	public bool reload_quest_list;
	public QuestCategList lastcateg;
	
	public bool isMapIconInitialized;//map iconを初期化したか。
	
	/// <summary>
	/// Lookups from each dungeon handler's object-type enum to the GameObject it uses.
	/// </summary>
	public Dictionary<APEvent_Lobby_Dungeon.objectMainType, GameObject> listMainObject = new Dictionary<APEvent_Lobby_Dungeon.objectMainType,GameObject>();
	public Dictionary<APEvent_Lobby_Dungeon.objectType, GameObject> listObject = new Dictionary<APEvent_Lobby_Dungeon.objectType,GameObject>();
	public Dictionary<object, GameObject> CopyPanelStack = new Dictionary<object,GameObject>();
	public Dictionary<APEvent_Lobby_DungeonSubMenu.objectType, GameObject> APEvent_Lobby_DungeonSubMenu_listObject = new Dictionary<APEvent_Lobby_DungeonSubMenu.objectType,GameObject>();
	public Dictionary<APEvent_Lobby_DungeonMenu.objectType, GameObject> APEvent_Lobby_DungeonMenu_listObject = new Dictionary<APEvent_Lobby_DungeonMenu.objectType,GameObject>();
	public Dictionary<APEvent_Lobby_DungeonAreaSelectPopup.objectType, GameObject> APEvent_Lobby_DungeonAreaSelectPopup_listObject = new Dictionary<APEvent_Lobby_DungeonAreaSelectPopup.objectType,GameObject>();
	public Dictionary<APEvent_Lobby_DungeonTeamselect.objectType, GameObject> APEvent_Lobby_DungeonTeamselect_listObject = new Dictionary<APEvent_Lobby_DungeonTeamselect.objectType, GameObject>();
	public List<APEvent_Lobby_DungeonCoop> APEvent_Lobby_DungeonCoop_Cooper = new List<APEvent_Lobby_DungeonCoop>();
	public APEvent_QuestMap current_quest_apevent;
	public Transform Current_Icon_Position;
}
