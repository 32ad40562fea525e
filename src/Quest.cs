/*
 * Holds the state of a running quest battle. This includes the field's players, enemies, gimmicks
 * and items, and one icon container per party key that ties a slot to its icon, texture, atlas and
 * character. Most quest values are properties that read and write the quest telegram held by the
 * quest state, fetched in the constructor. AutoComponentPostAction builds a controller object
 * carrying the turn, telop and time components, and the scene name is built from the telegram's
 * map, part and quest ids. Character swaps run in a coroutine that replaces field characters with
 * rear guard ones. isChangingPlayer guards it so swaps never overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utility;

public class Quest : LocationDefault<Quest> {
	public GameObject[] m_players;
	public GameObject[] m_enemys_outofgimmick;
	public GameObject[] m_enemys;
	public GameObject[] m_gimmick;
	public List<GameObject> m_all_player_list = new List<GameObject>();
	public List<GameObject> m_items = new List<GameObject>();
	public List<IGimmickActionImplement> gimmickcollection = new List<IGimmickActionImplement>();
	/// <summary>
	/// Set while ChangeFieldPlayerCoroutine runs. Any later swap waits a frame at a time until it
	/// clears.
	/// </summary>
	public bool isChangingPlayer;
	/// <summary>
	/// When false, ChangeFieldPlayerCoroutine returns at once without swapping and without calling
	/// its callback.
	/// </summary>
	public bool isChangeModeActive = true;
	public bool isDeathChangePlayer;
	public IconController m_change_icon_controller;
	/// <summary>
	/// Looked up by Key. The three AddNewQuestIcon overloads fill each container one part at a
	/// time.
	/// </summary>
	public List<ParameterQuestIconContainer> questIcons = new List<ParameterQuestIconContainer>();
	public List<ParameterQuestIcon> IconComponents = new List<ParameterQuestIcon>();

	public FinishMoveStatus isFinishSuperAttack;
	public bool isResume;
	/// <summary>
	/// Must be an LLState_Quest. The as cast gives null otherwise, and every telegram property
	/// below would then throw.
	/// </summary>
	private LLState_Quest statehundle;
	[SerializeField] public Savedata_QuestMainMenu readresumetelegram;
	// save data...
	[SerializeField] public Savedata_QuestMainMenu lastResumeSaveData;
	// logic component...
	[SerializeField] public IBattleTurnController controller_turn;
	[SerializeField] public IActionTelop controller_telop;
	[SerializeField] public TimeController mTimeController;
	[SerializeField] public IBattleStageParams stage;

	// when selecting..character
	private List<GameObject> charas = new List<GameObject>();

	[System.Serializable] 
	public class FinishMoveStatus {
		public bool isFinish;
		public CharacterCore from;
		public Vector3 finish_position;
		public Vector3 finish_eulerAngles;
	}


	[System.Serializable]
	public class ParameterQuestIconContainer {
		public bool changed;
		public string Key;
		public ParameterQuestIcon component;
		public GameObject character;
		public Texture texture;
		public UIAtlas atlas;
		public CharacterCore core;
		/// <summary>
		/// True only once both character and texture are set and not destroyed, since Unity objects
		/// test false when null or destroyed.
		/// </summary>
		public bool active {
			get {
				return character && texture;
			}
		}
	}

	/// <summary>
	/// The background frame must already hold the quest state when a Quest is constructed.
	/// </summary>
	public	Quest() {
		statehundle = LocationEntityBase<BackGroundFrame>.getInstance().state as LLState_Quest;
		Debug.Log("construct Quest   ...set state:{0}",statehundle);
	}
	public override void setMessageTable()
	{
	}

	/// <summary>
	/// Checked in order: dummy stage, then PvP, then the default. Only the default uses argument 0,
	/// the location name.
	/// </summary>
	static string stage_name_format { get {
			if (LoaderSetting.instance.Debug_Use_DummyBattleStage)			return "Dummy_{1:d3}_{2:d3}_{3:d3}";
			if (APEvent_Lobby_DungeonPvPTop.isPvPBattle())	return "PvP_{1:d3}_{2:d3}_{3:d3}";
			return "{0}_{1:d3}_{2:d3}_{3:d3}"; } }

	/* ---------------- state pair instance started here ----------------*/
	public Savedata_QuestMainMenu resumetelegram { 
		get { 
			return statehundle.resumetelegram; 
		}
	}

	public QuestCheckTelegram questtelegram { 
		get { 
			return statehundle.questtelegram; 
		} 
	}

	/// <summary>
	/// The quest id. stage_number below is the part id and categ_number is the map id.
	/// </summary>
	public int stage_sub_number {
		get {
			return questtelegram.questid;
		}
	}

	public int stage_number {
		get {
			return questtelegram.partid;
		}
	}
	
	public int categ_number { 
		get {
			return questtelegram.mapid;
		}
	}

	public int quest_level {
		get {
			return questtelegram.quest_level;
		}
	}

	public TreasureBox treasureBoxList {
		get {
			return questtelegram.TreasureBoxList;
		}
	}

	public ChallengeQuest ChallengeQuestData {
		get { return questtelegram.ChallengeQuestData; }
	}

	/// <summary>
	/// Builds a new QuestInfo on every read, with the ids as strings. Changes made to it do not
	/// reach the telegram.
	/// </summary>
	public QuestInfo questInfo {
		get {
			QuestInfo info = new QuestInfo();
			info.mapId = this.categ_number.ToString();
			info.partId = this.stage_number.ToString();
			info.questId = this.stage_sub_number.ToString();
			return info;
		}
	}


	public Utility.CryptInt coin_count {
		get {
			return questtelegram.coinCount;
		}
		set {
			questtelegram.coinCount = value;
		}
	}

	
	public int turn_count {
		get {
			return questtelegram.turnCount;
		}
		set {
			questtelegram.turnCount = value;
		}
	}

	public int wave_turn_count {
		get {
			return questtelegram.waveturnCount;
		}
		set {
			questtelegram.waveturnCount = value;
		}
	}
	
	public int wave_boss_dead {
		get {
			return questtelegram.wavebossdead;
		}
		set {
			questtelegram.wavebossdead = value;
		}
	}

	public int wave_boss_count {
		get {
			return questtelegram.wavebosscount;
		}
		set {
			questtelegram.wavebosscount = value;
		}
	}

	/// <summary>
	/// The setter also hands the value to EnemyLossCounter, so that counter stays equal to the
	/// telegram's count.
	/// </summary>
	public int passing_count {
		get {
			return questtelegram.passingCount;
		}
		set {
			questtelegram.passingCount = value;
			EnemyLossCounter.setCount(value);
		}
	}

	public string select_character_name {
		get {
			return questtelegram.selectCharacterName;
		}
		set {
			questtelegram.selectCharacterName = value;
		}
	}
	
	/* ---------------- state pair instance finished here ----------------*/

	public IconController change_icon_controller {
		get {
			return m_change_icon_controller;
		}
		set {
			m_change_icon_controller = value;
		}
	}

	/// <summary>
	/// Example with map 1, part 2 and quest 3: the default format gives name_001_002_003, and the
	/// PvP format gives PvP_001_002_003. d3 is a minimum width, so an id of 1000 prints in full.
	/// </summary>
	public override string AutoComponentName()
	{
		return string.Format(stage_name_format,name,categ_number,stage_number,stage_sub_number);
	}

	/// <summary>
	/// Creates the :QuestController child under the quest instance. The stage params must come
	/// first, because the turn controller takes its turn limit from stage.info.max_turn. The
	/// tutorial controller is added only on a tutorial stage. The finish-move record and gimmick
	/// debug status are reset, and the base post action runs last.
	/// </summary>
	public override void AutoComponentPostAction()
	{
		GameObject cpfq = new GameObject(":QuestController");
		cpfq.transform.parent = LocationEntityBase<Quest>.getInstance().transform;
		stage = new BattleStageParamsDefault(1);	
		controller_turn = cpfq.AddComponent<BattleTurnController>().SetTurnMax(stage.info.max_turn);
		controller_telop = cpfq.AddComponent<ActionTelopAnimator>();
		mTimeController = cpfq.AddComponent<TimeController>();
		if(APEvent_PlayerGuide.isTutorialStage()){
			cpfq.AddComponent<TutorialBattleController>();
		}
		DevelopPlayerSettings.instance.modelLodSetting.setLODBias();
		isFinishSuperAttack = new FinishMoveStatus();
		DevelopPlayerSettings.instance.gimmickDevelopStatus = new GimmickDevelopStatus();// initialize
		base.AutoComponentPostAction();
	}



//********************************************

	// for LoadStreamUser component
	protected override  ILoadStreamUserCollection<Quest> getLSUserCollectionClass() {
		// Returns the lazily created collection cast to the Quest-typed interface.
		return collection as ILoadStreamUserCollection<Quest>;
	}

	object _collection;
	/// <summary>
	/// Created on first read with the quest instance's gameObject and reused after that.
	/// </summary>
	object collection {
		get {
			if (_collection == null)
				_collection = new LSUser_Quest<Quest>(){gameObject = LocationEntityBase<Quest>.getInstance().gameObject};
			return _collection;
		}
	}

	/// <summary>
	/// Empties both icon lists when this object is destroyed.
	/// </summary>
	void OnDestroy() {
		questIcons.Clear ();
		IconComponents.Clear ();
	}

	/// <summary>
	/// True only if a container with this key exists and is active.
	/// </summary>
	public bool isInField(string name){
		var inst = getIconContainer (name);
		return inst != null && inst.active;
	}

	/// <summary>
	/// Linear search that returns the first match. With checkActive true, inactive containers with
	/// the key are skipped and the search goes on, so it returns null if no active one exists.
	/// </summary>
	public ParameterQuestIconContainer getIconContainer(string Key, bool checkActive = true){
		foreach (var icon in questIcons) {
			if (icon.Key == Key) {
				if(!checkActive || icon.active)
				return icon;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Keeps containers that are active and whose character GameObject is active itself. It returns
	/// the shared charas list, so a later call overwrites what an earlier one returned.
	/// </summary>
	public List<GameObject> getActiveCharacters(){
		charas.Clear ();
		foreach (var icon in questIcons) {
			if(icon.active && icon.character.activeSelf)
			charas.Add(icon.character);
		}
		return charas;
	}
	/// <summary>
	/// Add-or-update keyed by the component's currentCharacterIndex. An existing key gets the
	/// texture, is marked changed and returns true. Otherwise a new container is added and false is
	/// returned.
	/// </summary>
	public bool AddNewQuestIcon(ParameterQuestIcon comp,Texture tex){
		lock (questIcons) {
			foreach (var icon in questIcons) {
				if (icon.Key == comp.currentCharacterIndex) {
					icon.texture = tex;
					icon.changed = true;
					return true;
				}
			}
			var candidate = new ParameterQuestIconContainer {
				Key = comp.currentCharacterIndex,
				component = comp,
				texture = tex,
			};
			questIcons.Add(candidate);
		}
		return false;
	}
	
	/// <summary>
	/// Same add-or-update, but it stores the atlas.
	/// </summary>
	public bool AddNewQuestIcon(ParameterQuestIcon comp,UIAtlas atlas){
		lock (questIcons) {
			foreach (var icon in questIcons) {
				if (icon.Key == comp.currentCharacterIndex) {
					icon.atlas = atlas;
					icon.changed = true;
					return true;
				}
			}
			var candidate = new ParameterQuestIconContainer {
				Key = comp.currentCharacterIndex,
				component = comp,
				atlas = atlas,
			};
			questIcons.Add(candidate);
		}
		return false;
	}
	
	/// <summary>
	/// Same add-or-update, but it stores the core and its GameObject. A container turns active once
	/// this and a texture are both set.
	/// </summary>
	public bool AddNewQuestIcon(ParameterQuestIcon comp,CharacterCore core){
		lock (questIcons) {
			foreach (var icon in questIcons) {
				if (icon.Key == comp.currentCharacterIndex) {
					icon.character = core.gameObject;
					icon.core = core;
					icon.changed = true;
					return true;
				}
			}
			var candidate = new ParameterQuestIconContainer {
				Key = comp.currentCharacterIndex,
				component = comp,
				core = core,
				character = core.gameObject,
			};
			questIcons.Add(candidate);
		}
		return false;
	}


	/// <summary>
	/// Which containers a swap touches. Playchara takes only the field's target player, AllChara
	/// takes any with a character, and NonPlayerCharacter takes the one whose character name is
	/// given.
	/// </summary>
	enum ChangePlayerMode {
		Playchara,
		AllChara,
		NonPlayerCharacter,
	}

	[ContextMenu("MemberChange : Playchara")]
	public void ChangePlayerPlaychara(){
		StartCoroutine (ChangeFieldPlayerCoroutine(ChangePlayerMode.Playchara, null, null));
	}
	[ContextMenu("MemberChange : AllChara")]
	public void ChangePlayerAllChara(){
		StartCoroutine (ChangeFieldPlayerCoroutine(ChangePlayerMode.AllChara, null, null));
	}

	/// <summary>
	/// The callback runs only after the coroutine's loop has finished.
	/// </summary>
	public void ChangePlayerNonPlayerCharacter(CharacterCore core,System.Action callback = null){
		StartCoroutine (ChangeFieldPlayerCoroutine(ChangePlayerMode.NonPlayerCharacter, core.name, callback));
	}

	
	[ContextMenu("ObjectPlayer.GetCharacters()")]
	void call_ObjectPlayer_GetCharacters(){
		Debug.Log ("ObjectPlayer.GetCharacters(): {0}",ObjectPlayer.GetCharacters ());
	}

	[ContextMenu("ObjectEnemy.GetCharacters()")]
	void call_ObjectEnemy_GetCharacters(){
		Debug.Log ("ObjectEnemy.GetCharacters(): {0}",ObjectEnemy.GetCharacters ());
	}

	
	/// <summary>
	/// Swaps each chosen field character for its rear guard character in turn. It waits for the
	/// outgoing change animation, starts the incoming character under the rear index, waits for its
	/// container and animation, then hands over control, status and abilities.
	/// </summary>
	IEnumerator ChangeFieldPlayerCoroutine(ChangePlayerMode mode,string from = null, System.Action callback = null){
		if (!isChangeModeActive)
			yield break;
		while (isChangingPlayer) yield return true;
		isChangingPlayer = true;
		// The debug flag is read once and cleared, so it applies only to this swap.
		var isDebug = DevelopPlayerSettings.instance.debugBattleSetting.Debug_Chara_Change;
		DevelopPlayerSettings.instance.debugBattleSetting.Debug_Chara_Change = false;
		// In NonPlayerCharacter mode with the debug flag set, every container counts as playable.
		// This lets the later ChangePlayer call run for a non-target character.
		System.Func<bool> isDebugCharacterChanger =  () => isDebug && mode == ChangePlayerMode.NonPlayerCharacter;
		System.Func<ParameterQuestIconContainer,bool> isPlayerbleCharacter = cc => FieldInterface.TargetPlayer == cc.character || isDebugCharacterChanger ();

		// Reset so that the check below only sees containers marked changed while this loop runs.
		foreach (var change in questIcons) {
			change.changed = false;
		}

		for (int i=0;i<questIcons.Count;i ++) {
			var change = questIcons[i];
			if(change.changed)continue;

			if (mode == ChangePlayerMode.Playchara && !isPlayerbleCharacter(change)) {
				continue;
			}


			// && binds before ||, so empty containers are always skipped. In NonPlayerCharacter
			// mode, characters not named from are skipped too.
			if(change.character == null || mode == ChangePlayerMode.NonPlayerCharacter && change.character.name != from)
			continue;

			int to = 0;
			// Writes the rear character's index into to. If there is none, control moves to the
			// first living active character when the field camera root exists, and this container
			// is left as it is.
			if (!ObjectPlayer.IsSurvivalOfRearGuard (out to, change.core.name)) {
				var alives = this.getActiveCharacters ().Where (cc => cc.GetComponent<GaugeController> ().isAlive ()).ToArray ();
				if (alives.Length > 0 && FieldInterface.getInstance () != null && FieldInterface.cameraentity.rootObject != null) {
					FieldInterface.ChangePlayer (alives [0].name, false, true);
				}
				continue;
			}

			// Waits while the main menu's isNotChange flag is set.
			if(LocationEntityBase<QuestMainMenu>.getInstance() != null){
				while(LocationEntityBase<QuestMainMenu>.getInstance().isNotChange){
					yield return true;
				}
			}
			 

				// Waits for the length that CallChangeAnime returns, then hides the outgoing
				// character and starts the incoming one under the index to.
				yield return new WaitForSeconds(change.core.CallChangeAnime (false,false));
				change.core.gameObject.SetActive(false);
				change.component.CharacterInitialization(to.ToString(), 0, change.core,false);

			// Polls each frame until a container keyed by the new index exists.
			while (getIconContainer(to.ToString()) == null) {
				yield return true;
			}

			getIconContainer(to.ToString()).component.icon_controller.ChangeDragDropProcessEnd(true);

			Debug.Log (" core {0} ***************************************************************",change.core.name);
			change.core.CheckClearAbility(AbilityDefine.eType.STORMATK_SHORTEN);
			var in_character_core = getIconContainer(to.ToString()).core;
			in_character_core.ChangeHideStatus(true, false);
			// The incoming character takes the outgoing one's facing.
			in_character_core.transform.eulerAngles = change.core.transform.eulerAngles;
			in_character_core.GaugeController.ChangeSizeOfHPGauge();
			// Waits for the incoming character's change animation to end before giving it control.
			while (true) {
				if (!in_character_core.IsChangeAnime) {
					break;
				}
				yield return true;
			}
			
			// Only the target player's swap, or the debug case, moves field control to the new
			// character.
			if (isPlayerbleCharacter(change)) {
				Debug.Log ("<color=#0000ff>ChangeFieldPlayerCoroutine.call ChangePlayer {0}</color>", to.ToString ());
				FieldInterface.ChangePlayer (to.ToString (), false, true);
			}

			// Status handover: restore on the outgoing character and change on the incoming one.
			// STORMATK_SHORTEN was cleared from the outgoing character earlier and is checked
			// again on the player whose name matches.
			change.core.status_controller.CallRestore();
			in_character_core.GaugeController.CheckDying();
			in_character_core.status_controller.CallChange();
			foreach (GameObject player in ObjectPlayer.GetCharacters()) {
				if (player.name.Equals (to.ToString ())) {
					ObjectCharacterTemp.GetTemp<CharacterCore> (player).CheckAddAbility (AbilityDefine.eType.STORMATK_SHORTEN);
				}
			}

			change.core.ClearDirectionObject();
			change.core.GaugeController.ViewHpGauge(GaugeController.GaugeType.hp_copy_rear);

			Debug.Log ("<color=#0000ff>ChangeFieldPlayerCoroutine.finish {0}/ c: {1}/ isPlayerbleCharacter: {2}</color>", to.ToString (),change,isPlayerbleCharacter(change));
		}

		// Cleared after the loop so waiting swaps can go on. The callback runs after that.
		isChangingPlayer = false;
		if(callback != null)
			callback ();
		yield break;
	}

}
