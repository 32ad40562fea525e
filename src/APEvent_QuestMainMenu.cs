using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Battle screen handler: start, pause and run flags of the characters, time scale, the skill
/// dialog buttons, game over, stage clear and the way back to the lobby.
/// </summary>
public class APEvent_QuestMainMenu : AttachPrefabEvent_Base {

	static QuestMainMenu menu { get { return LocationEntityBase<QuestMainMenu>.getInstance (); } }

	static bool character_acting;
	static LLState_VSequence resumeSequence;

	/// <summary>
	/// True while the characters may act (battle time runs); productions clear it, and it is clear
	/// until the battle starts.
	/// </summary>
	public static bool Is_Character_Acting { get { return character_acting; } }

	/// <summary>
	/// True while the battle runs and no drag or battle pause holds the characters.
	/// </summary>
	public static bool Is_Character_Runing { get { return menu && menu.m_character_runing; } }

	public static void Reset () {
		character_acting = false;
		resumeSequence = null;
		if (menu) {
			menu.m_character_runing = false;
			menu.isBattle = false;
		}
	}

	public static void Event_Character_SetPuase (bool enable) {
		character_acting = enable;
	}

	static void setCharactersPause (bool run) {
		foreach (GameObject o in ObjectCharacterBase.GetAllList ()) {
			if (o == null) continue;
			CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore> (o);
			if (core != null) core.ChangeRunning (run);
		}
		if (menu) menu.m_character_runing = run && menu.isBattle;
	}

	/// <summary>
	/// A drag on a character holds every character until the drag ends.
	/// </summary>
	public static void Event_Character_Pause () {
		setCharactersPause (false);
	}

	public static void Event_Character_Pause_Release () {
		setCharactersPause (true);
	}

	public static void Change_BattlePause_Set () {
		character_acting = false;
		setCharactersPause (false);
	}

	public static void Change_BattlePause_Release () {
		character_acting = true;
		setCharactersPause (true);
	}

	/// <summary>
	/// Shows or hides the field productions (navigation, gauges) around a skill or event.
	/// </summary>
	public static void Event_Change_Active (bool active) {
		if (SystemBase<BattleNavigationController>.Instance != null) {
			SystemBase<BattleNavigationController>.Instance.SetActive (active);
		}
		ObjectCharacterBase.ChangeGaugeActive (active);
		if (menu) menu.menuInput = active;
	}

	/// <summary>
	/// A new wave is ready: the field and the characters go on.
	/// </summary>
	public static void Event_Change () {
		Event_Change_Active (true);
		character_acting = true;
		if (menu) {
			menu.fieldInput = true;
			menu.m_character_runing = menu.isBattle;
		}
	}

	public static void ChangeTimeScale (float scale) {
		if (menu) menu.timeScale = scale;
		Time.timeScale = scale;
	}

	/// <summary>
	/// Called when the battle screen is built: waits for the characters and the locations, then
	/// plays the start telop and opens the battle.
	/// </summary>
	public static void Game_Start () {
		Reset ();
		addMissing<ParameterTimeLimit> ();
		addMissing<ParameterTargetNumber> ();
		addMissing<DropTreasureController> ();
		addMissing<BattleAttributeController> ("BattleAttribute");
		menu.StartCoroutine (gameStartCoroutine ());
	}

	/// <summary>
	/// The battle counters and controllers that the characters call go on the battle screen
	/// when its prefab has none; a panel that hides its object's children goes on a child of its own.
	/// </summary>
	static void addMissing<T> (string child = null) where T : SystemBase<T> {
		if (SystemBase<T>.Instance == null) {
			(child == null ? menu.gameObject : FactoryPrefab.Initialize (new GameObject (child), menu.gameObject)).AddComponent<T> ();
		}
	}

	static IEnumerator gameStartCoroutine () {
		bool loaded = false;
		yield return menu.StartCoroutine (waitCharacterLoad (() => loaded = true));
		LLState_Quest state = LocationEntityBase<Quest>.getInstance ().state as LLState_Quest;
		while (!loaded || (state != null && !state.isProgressFinishAll ())) {
			yield return true;
		}
		LoadBase.isLoading (false, LLState_Quest.loadingkey);
		// The camera wakes on the deck's first character, which the battle starts with selected.
		GameObject first = ObjectPlayer.GetFirstCharacter ();
		bool awake = false;
		new CameraEntity_TargetTelegram ().SetCallback (() => awake = true).Set (CameraEntity_Default.CameraOrder.awake_player.ToString (), first);
		while (!awake) {
			yield return true;
		}
		FieldInterface.ChangePlayer (first.name);
		menu.gameStartTelop (() => {
			menu.isBattle = true;
			menu.fieldInput = true;
			menu.menuInput = true;
			Time.timeScale = menu.timeScale;
			Change_BattlePause_Release ();
		});
	}

	/// <summary>
	/// Waits until every character on the field has finished its setup.
	/// </summary>
	public static IEnumerator waitCharacterLoad (Action callback) {
		// GetAllList is null while no character is on the field yet.
		while (ObjectCharacterBase.GetAllList () == null || ObjectCharacterBase.GetAllList ().Length == 0 ||
			ObjectCharacterBase.GetAllList ().Any (o => o != null && ObjectCharacterTemp.GetTemp<CharacterCore> (o) != null && !ObjectCharacterTemp.GetTemp<CharacterCore> (o).IsSetup)) {
			yield return true;
		}
		callback ();
	}

	public static IEnumerator _guideCall (string code, float wait = 0.5f) {
		yield return new WaitForSeconds (wait);
		if (!APEvent_PlayerGuide.isClear (code)) {
			APEvent_PlayerGuide.OnPlayerGuide (code);
		}
	}

	/// <summary>
	/// A key enemy appears: the key-enemy telop plays and the battle resumes after it.
	/// </summary>
	public static void Event_KeyEnemy_CameraWork (CharacterCore core, Action callback) {
		menu.isKeyEnemyCameraWork = true;
		menu.keyenemyTelop (() => {
			menu.isKeyEnemyCameraWork = false;
			character_acting = true;
			callback ();
		}, null);
	}

	void Event_Call_Skill () {
		SkillDialogController dialog = SystemBase<SkillDialogController>.Instance;
		CharacterCore core = FieldInterface.TargetPlayer == null ? null : ObjectCharacterTemp.GetTemp<CharacterCore> (FieldInterface.TargetPlayer);
		if (dialog == null || core == null) {
			return;
		}
		dialog.is_call = true;
		dialog.CloseDialog ();
		dialog.use_skill = false;
		if (dialog.is_combo) {
			core.ExecComboSkill ();
		} else if (core.UseSkill ()) {
			// The skill's production holds the characters, as the open dialog did, until its end lets them go (FinalSkillCoroutine).
			return;
		} else {
			core.CancelSkill ();
		}
		character_acting = true;
		Event_Change_Active (true);
	}

	void Event_SkillDialog_Close () {
		Event_SkillDialog_Close_Static ();
	}

	/// <summary>
	/// Closes an open skill dialog and resumes the battle; false when none was open.
	/// </summary>
	public static bool Event_SkillDialog_Close_Static () {
		SkillDialogController dialog = SystemBase<SkillDialogController>.Instance;
		if (dialog == null || !dialog.IsOpenDialog (false)) {
			return false;
		}
		dialog.CloseDialog ();
		dialog.use_skill = false;
		dialog.is_call = false;
		if (FieldInterface.TargetPlayer != null && !dialog.is_combo) {
			ObjectCharacterTemp.GetTemp<CharacterCore> (FieldInterface.TargetPlayer).CancelSkill ();
		}
		if (SystemBase<StormGaugeController>.Instance != null) {
			SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled (true);
		}
		character_acting = true;
		Event_Change_Active (true);
		return true;
	}

	void Event_Select_Storm () {
		Event_Select_Storm_Static ();
	}

	/// <summary>
	/// The storm button (and a skill put off by a production): the selected player's skill shows its
	/// range and the dialog asks, when the gauge's stock and the cool time allow it; else the
	/// navigation tells why.
	/// </summary>
	public static void Event_Select_Storm_Static () {
		if (FieldInterface.TargetPlayer == null || !menu.menuInput) {
			return;
		}
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore> (FieldInterface.TargetPlayer);
		if (!core.is_skill_possible || !core.IsUseSkill ()) {
			SystemBase<StormGaugeController>.Instance.CheckNonActiveStormSkillState ();
			return;
		}
		core.PreUseSkill ();
		SystemBase<SkillDialogController>.Instance.OpenDispSpecialDialog ();
	}

	/// <summary>
	/// Opens the pause window, or closes it and resumes.
	/// </summary>
	public static void StaticEvent_Button_Pause () {
		PauseWindowController window = PauseWindowController.getInstance ();
		if (window == null) {
			return;
		}
		bool open = !window.gameObject.activeSelf;
		window.setActive (open);
		if (open) {
			Change_BattlePause_Set ();
		} else {
			Change_BattlePause_Release ();
		}
	}

	/// <summary>
	/// Retire from the pause window.
	/// </summary>
	public void Event_Scene_Exit () {
		PauseWindowController window = PauseWindowController.getInstance ();
		if (window != null) {
			window.setActive (false);
		}
		BackToHome (false, true, false);
	}

	/// <summary>
	/// Game over: after the telop the continue dialog is offered, or the quest ends.
	/// </summary>
	public static void Event_Game_Over () {
		if (!menu || !menu.isBattle) {
			return;
		}
		menu.isBattle = false;
		menu.fieldInput = false;
		Change_BattlePause_Set ();
		menu.gameOverTelop (() => {
			ContinueDialogController dialog = SystemBase<ContinueDialogController>.Instance;
			if (dialog != null) {
				dialog.OpenMainWindow (() => {
					menu.isBattle = true;
					menu.fieldInput = true;
					Change_BattlePause_Release ();
				}, () => BackToHome (false, true, false, true));
			} else {
				BackToHome (false, true, false);
			}
		});
	}

	/// <summary>
	/// Game over once no player character is left alive.
	/// </summary>
	public static void EventCheckBattleByPlayer () {
		GameObject[] alive = ObjectPlayer.GetAliveCharacters ();
		if (alive == null || alive.Length == 0) {
			Event_Game_Over ();
		}
	}

	/// <summary>
	/// True when this enemy was the last one alive (gimmicks aside) of the last wave.
	/// </summary>
	public static bool CheckClearStates (CharacterCore core) {
		StepLoaderData data = StepLoaderController.instance == null ? null : StepLoaderController.instance.dataclass;
		if (data == null || data.current < data.max) {
			return false;
		}
		return isLastEnemy (core);
	}

	/// <summary>
	/// True when this enemy was the last one alive (gimmicks aside) of a wave that is not the last,
	/// and the wave loads no more enemies.
	/// </summary>
	public static bool CheckWaveClearStates (CharacterCore core) {
		StepLoaderData data = StepLoaderController.instance == null ? null : StepLoaderController.instance.dataclass;
		if (data == null || data.current >= data.max) {
			return false;
		}
		return StepLoaderController.instance.GetComponentsInChildren<LoadPrefabs> ().All (l => l.processed) && isLastEnemy (core);
	}

	static bool isLastEnemy (CharacterCore core) {
		GameObject[] enemies = ObjectEnemy.GetAllCharactersExceptGimmick ();
		return enemies == null || enemies.All (e => {
			if (e == null || e == core.gameObject) return true;
			GaugeController gauge = ObjectCharacterTemp.GetTemp<GaugeController> (e);
			return gauge == null || !gauge.isAlive ();
		});
	}

	/// <summary>
	/// The wave is cleared: the next wave loads.
	/// </summary>
	public static void Event_Load_Next_Wave () {
		BattleTurnController.GetInstance ().LoadNewWave ();
	}

	/// <summary>
	/// The last enemy's fall: its drop (its defeat leaves it to the clear), then the clear.
	/// </summary>
	public static void PlayClearProduction (CharacterCore core, bool is_skill_death, CharacterCore attacker) {
		core.treasure (core.character_setting.treasure_dropchoice, attacker);
		menu.isBattle = false;
		menu.fieldInput = false;
		menu.menuInput = false;
		Time.timeScale = 1f;
		menu.gameClear (() => { });
	}

	/// <summary>
	/// Keeps the story that follows this quest, so the way home plays it first.
	/// </summary>
	public static void CreateVSequenceResume () {
		var state = new LLState_VSequence (LocationEntityBase<Quest>.getInstance ().questtelegram, lobbyState (true));
		resumeSequence = state.isEvent ? state : null;
	}

	static ILocationLoaderOnState lobbyState (bool toDungeon) {
		if (!toDungeon) {
			return new LLState_Lobby ();
		}
		return new LLState_Lobby (typeof(LLState_Lobby_Dungeon), () => {
			APEvent_Lobby_Dungeon.isQeustContinue = true;
			APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
		});
	}

	/// <summary>
	/// Leaves the battle: to the dungeon tab after a clear or a game over's give up, else to the lobby home.
	/// </summary>
	public static void BackToHome (bool isClear, bool deleteResume, bool retry, bool toDungeon = false) {
		if (menu) {
			menu.isBackToHome = true;
			menu.isBattle = false;
		}
		Time.timeScale = 1f;
		if (deleteResume) {
			ResumeGame.Event_SaveGame_Delete ();
		}
		if (retry) {
			BackGroundFrame.additive_state = new LLState_QuestCheck (LocationEntityBase<Quest>.getInstance (), () => { });
			return;
		}
		ILocationLoaderOnState next = (isClear && resumeSequence != null) ? resumeSequence : lobbyState (isClear || toDungeon);
		resumeSequence = null;
		BackGroundFrame.next_state = next;
	}
}
