/*
 * Spawns an enemy or a gimmick, chosen by the element's tag. preAction finds the setting (enemy
 * table by level, PvP deck entry by linkid, or gimmick table) and points the element at its asset.
 * AddComponentList, after the fixed components, fills the enemy setting from the element, adds its
 * CharacterCore and names the object. PostAction then plays entry effects, starts shadow and gauge
 * setup and sets weapons. The two setting fields carry state from preAction into the later steps.
 */
using System;

using UnityEngine;
using System.Linq;

public class VALVORIAEnemy : VALVORIADefault
{
	/// <summary>
	/// Set by preAction; stays null when no entry is found, which the name then shows as "???".
	/// </summary>
	private EnemySetting enemysetting;
	private GimmickSetting gimmicksetting;

	public VALVORIAEnemy ()
	{

	}

	protected override void SetTransform ()
	{
		// 通常位置に配置
		base.SetTransform ();
	}
	
	protected override void AddComponentList ()
	{
		// Stamps the element with the current step id and load max; an empty decorator falls back
		// to the loaded prefab's one.
		element.SetElement = true;
		element.step_id = StepLoaderController.GetStepId;
		element.step_load_max = StepLoaderController.instance.GetUriElement ().step_load_max;
		element.decorat = string.IsNullOrEmpty (element.decorat) ? loadprefab.decorator : element.decorat;

		AddComponentFixList ();

		// Elements with no tag or another tag get only the fixed components.
		if (!string.IsNullOrEmpty (element.Tag)) {
			if (element.Tag == Define._tag_enemys) {
				// タグを追加
				newpref.tag = element.Tag;

				// group_num に味方の数を加算
				enemysetting.group_num = element.group_num + BattleDefine._maximum_player_number;

				// The enemy path reads enemysetting directly, so it needs preAction to have found
				// a setting.
				enemysetting.is_boss = element.is_boss;
				enemysetting.is_rand = element.is_rand;
				enemysetting.step_the_trigger_id = element.step_the_trigger_id;
				enemysetting.step_in_loop_man = element.step_in_loop_man;

				// In raid battles a boss takes its max and current HP from the quest start
				// result's raid status instead of the table values.
				if (APEvent_Lobby_DungeonRaidTop.isRaidBattle () && enemysetting.is_boss)
                {
                    Debug.Log("RaidBoss HP Override hp_max = {0} → {1} hp_now = {2} → {3}"
                        , enemysetting.hp_max, LocationEntityBase<Quest>.getInstance().questtelegram.QuestStartResultData.raidStatus.raidBossMaxHp
                        , enemysetting.hp_now, LocationEntityBase<Quest>.getInstance().questtelegram.QuestStartResultData.raidStatus.raidBossBattleHp);
					enemysetting.hp_max = LocationEntityBase<Quest>.getInstance ().questtelegram.QuestStartResultData.raidStatus.raidBossMaxHp;
					enemysetting.hp_now = LocationEntityBase<Quest>.getInstance ().questtelegram.QuestStartResultData.raidStatus.raidBossBattleHp;
				}

				// Tutorial-stage bosses get a fixed 2500 max and current HP; this runs after the
				// raid override, so it wins if both apply.
				if (APEvent_PlayerGuide.isTutorialStage () && enemysetting.is_boss)
				{
					enemysetting.hp_max = 2500;
					enemysetting.hp_now = 2500;
				}

				// SetEnemyInfo runs first; the event effect is added only for step-trigger or
				// in-loop enemies.
				var core = newpref.AddComponent<CharacterCore> ();
				core.SetEnemyInfo (enemysetting);
				if (!string.IsNullOrEmpty (element.step_the_trigger_id) || !string.IsNullOrEmpty (element.step_in_loop_man)) {
					core.SetInfoEffect ((int)CharacterCore.InfoEnemyEffect.Event);
				}
				
				// Naming pre-increments the loader's shared entry counter: with entry_number 2,
				// resource R and wave 4 the name is "Enemy:3/R/wave.4".
				newpref.name = SetEnemyName ();

				SystemBase<ScreenMarkerController>.Instance.SetMarkerToEnemy(core);

				ObjectEnemy.ResetCharacters ();
			} else if (element.Tag == Define._tag_gimmick) {
				newpref.name = SetGimmickName ();
			}
		}
	}

	public override void preAction ()
	{
		if (!string.IsNullOrEmpty (element.Tag)) {
			if (element.Tag == Define._tag_enemys) {
				if (!APEvent_Lobby_DungeonPvPTop.isPvPBattle ()) {
					// Levels of 0 or below count as level 1; with no inventoryId the id comes from
					// the attach-enemy lookup.
					int enemyLevel = element.level <= 0 ? 1 : element.level;
					string attach = string.IsNullOrEmpty (element.inventoryId) ? getEnemyAttach () : element.inventoryId;
						
					// Clone builds the level-specific setting; a missing entry leaves the setting
					// and the element's asset unchanged.
					var job = ILoadJsonUserDefault<EnemySetting>.GetInstance ().Get (attach);
					if (job != null) {
						enemysetting = job.Clone (enemyLevel);
						element.assetbundle = enemysetting.assetbundle;
						element.resource = enemysetting.resource;
					}
				} else {
					// TryParse leaves 0 when it fails, so an unparsable linkid selects deck entry
					// 0; only negative values are rejected here.
					int npcNo = -1;
					int.TryParse (element.linkid, out npcNo);
					if (npcNo < 0) {
						Debug.LogError ("PvP：linkid が正しく設定されていません：{0}", element.linkid);
						return;
					}

					LoadJsons_DeckCharacterNpc deckJsons = ILoadJsonUserDefault<CharacterSettingNpc>.GetInstance () as LoadJsons_DeckCharacterNpc;
					// The index must be below the deck count: linkid 3 with 3 entries is rejected.
					if (deckJsons.entry_characters.Count <= npcNo) {
						Debug.LogError ("PvP：linkid の値がデッキをオーバーしてます：{0},{1}", deckJsons.entry_characters.Count, element.linkid);
						return;
					}
					enemysetting = deckJsons.entry_characters [npcNo];
					element.assetbundle = enemysetting.assetbundle;
					element.resource = enemysetting.resource;

					Debug.Log("============================== PvP enemysetting：{0}", enemysetting.name);	
				}
			} else if (element.Tag == Define._tag_gimmick) {
				// A missing gimmick entry leaves the element's asset as it was.
				gimmicksetting = ILoadJsonUserDefault<GimmickSetting>.GetInstance ().Get (element.inventoryId);
				if (gimmicksetting != null) {
					element.assetbundle = gimmicksetting.assetbundle;
					element.resource = gimmicksetting.resource;
				}
			}
		}

		// The base load runs last so it uses the asset names set above.
		base.preAction ();
	}

	/// <summary>
	/// Returns an empty string when no attach entry matches, and that empty id is then looked up in
	/// the enemy table.
	/// </summary>
	private string getEnemyAttach ()
	{
		string result = string.Empty;
		AttachEnemy attach = LoadJsons_AttachEnemy.GetAttachEnemy (element);
		if (attach != null) {
			result = attach.InventryId;
		}
		return result;
	}

	public override void PostAction ()
	{
		base.PostAction ();

		if (!string.IsNullOrEmpty (element.Tag)) {
			if (element.Tag == Define._tag_enemys) {
				VALVORIAEnemy_Setting setting = new VALVORIAEnemy_Setting (element);
				// Plays the model's entry effect on the new object before the shadow and gauge
				// setup starts.
				var core = ObjectCharacterTemp.GetTemp<CharacterCore> (this.newpref);
				var effecSetting = core.model_effect_setting;
				ParticleController.View(this.newpref, effecSetting.fx_entry, effecSetting.fx_entry_type);

				// Starts the shadow and HP-gauge coroutine, which runs on the background frame,
				// not on this object.
				setting.SettingCoroutine (newpref);

				// Weapons are reset first, then the setting's default weapon is set.
				core.initWeapon ();
				core.setWeapon (core.character_setting.weapon_default);

				// ステップトリガーか、in-loop-man対象のときは、カメラワーク開始
				if (!string.IsNullOrEmpty (element.step_the_trigger_id) || !string.IsNullOrEmpty (element.step_in_loop_man)) {
					core.Event_KeyEnemy_CameraWork ();
				}

			} else if (element.Tag == Define._tag_gimmick) {
				// Shadow size and offset for gimmicks come from the gimmick setting, not the
				// defaults.
				gimmicksetting.target = newpref;
				
				VALVORIAEnemy_Setting setting = new VALVORIAEnemy_Setting (element);
				setting.shadow_scale = gimmicksetting.shadow_scale_vector;
				setting.shadow_offset = gimmicksetting.shadow_offset_vector;

				setting.SettingCoroutine (newpref);
				// Gimmicks whose type name contains "Item" are registered as items.
				if ((gimmicksetting.typeenum).ToString ().Contains ("Item")) {
					ObjectGimmick.AddItem (newpref);
				}
			}
		}
	}
	
	/// <summary>
	/// Gimmick names use the same counter, so enemy and gimmick numbers interleave within a step.
	/// </summary>
	private string SetEnemyName ()
	{
		string f = "Enemy:{0}/{1}/wave.{2}";
		StepLoaderData data = StepLoaderController.instance.dataclass;
		
		return string.Format (f
		                      , ++data.entry_number
		                      , enemysetting == null ? "???" : enemysetting.resource
		                      , StepLoaderController.instance.dataclass.current);
	}
	
	private string SetGimmickName ()
	{
		string f = "Gimmick:{0}/{1}/wave.{2}";
		StepLoaderData data = StepLoaderController.instance.dataclass;
		
		return string.Format (f
		                      , ++data.entry_number
		                      , gimmicksetting == null ? "???" : gimmicksetting.resource
		                      , StepLoaderController.instance.dataclass.current);
	}
}
