/*
 * Saves and restores a battle character's active combo-skill and ability effects, picks its attack
 * targets, and runs the full super-attack sequence. The save methods copy the live effect lists
 * into arrays, and the Resume methods rebuild them through the Add methods; ability hash codes are
 * restored by list position. The targeting methods scan the tag-filtered target list for the
 * closest living entry under different filters, while the current target itself is held by
 * GaugeController. A skill runs in stages: SettingSkillList registers animation events on the
 * skill clip, CallSuperAttack plays the cut-in and camera steps and starts that clip, the clip's
 * events fire StartMotion, StartEffect, HitTimming, CallSound and TransEvent, and for non-enemies
 * FinalSkillCoroutine restores the scene and applies damage once the clip stops. m_skill_targets
 * is filled by GetRangeOfTarget, read by every later stage and cleared at the very end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// キャラクターモデルに付けるもの
/// </summary>
public partial class CharacterCore : MonoBehaviour
{
	/// <summary>
	/// Builds one save entry per active combo skill and copies every field across; with no active
	/// effects it returns an empty array.
	/// </summary>
	public CharacterCore.SELF_EFFECTIVE_COMBOSKILL_SAVEDATA[] GetEffectiveComboSkill() {
		return mSelfEffectiveComboSkill.Select( c => {
			var d = new SELF_EFFECTIVE_COMBOSKILL_SAVEDATA();

			d.Abnormal = c.Abnormal;
			d.KeepTime = c.KeepTime;
			d.Type = c.Type;
			d.Value01 = c.Value01;
			d.Value02 = c.Value02;
			d.Value03 = c.Value03;
			d.Value04 = c.Value04;
			d.Value05 = c.Value05;
			d.ValueHandling = c.ValueHandling;
			d.AddChrName = c.AddChrName;

			// ToArray creates new arrays, so later changes to the live StatusUpList or Element
			// lists do not reach the saved entry.
			d.StatusUpList = c.StatusUpList.ToArray();
			d.Element = c.Element.ToArray();
			
			return d;
		}).ToArray(); 
	}

	/// <summary>
	/// Reverses GetEffectiveComboSkill by turning the arrays back into lists and passing each entry
	/// through AddEffectiveComboSkill instead of inserting it directly. An empty array adds
	/// nothing.
	/// </summary>
	public void ResumeEffectiveComboSkill(CharacterCore.SELF_EFFECTIVE_COMBOSKILL_SAVEDATA[] list) {
		foreach(var d in list) {
			var c = new SELF_EFFECTIVE_COMBOSKILL();
			c.Abnormal = d.Abnormal;
			c.KeepTime = d.KeepTime;
			c.Type = d.Type;
			c.Value01 = d.Value01;
			c.Value02 = d.Value02;
			c.Value03 = d.Value03;
			c.Value04 = d.Value04;
			c.Value05 = d.Value05;
			c.ValueHandling = d.ValueHandling;
			c.AddChrName = d.AddChrName;

			c.StatusUpList = d.StatusUpList.ToList();
			c.Element = d.Element.ToList();

			AddEffectiveComboSkill(c); // GetEffiveComboSkillにSELFも入っているから大丈夫
		}
	}

	/// <summary>
	/// Returns the self-effective abilities as a new array, so resizing the returned array does not
	/// change the live list.
	/// </summary>
	public CharacterCore.ABILITY[] GetEffectiveAbilityList() {
		return mSelfEffectiveAbilityList.ToArray();
	}

	/// <summary>
	/// Collects the HashCode of each entry in mAbilityList in list order. ResumeAbilityHashCodeList
	/// writes them back by index, so the ability list must be in the same order when it is
	/// restored.
	/// </summary>
	public string[] GetAbilityHashCodeList() {
		var list = new List<string>();
		foreach(var d in mAbilityList) {
			list.Add(d.HashCode);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Re-adds each saved ability as a clone through AddEffectiveAbility with false as the second
	/// argument. Afterwards, for each own ability whose hash code GetEffectiveAbility resolves, it
	/// calls ForceEndAbilitySpecify. The add loop has to run first because the second loop searches
	/// the entries it just added.
	/// </summary>
	public void ResumeEffectiveAbilityList(CharacterCore.ABILITY[] list) {
		foreach(var c in list) {
			var d = c.Clone();
			AddEffectiveAbility(d, false);
		}

		foreach(var person in mAbilityList) {
			var empty = GetEffectiveAbility(person.HashCode);
			if (empty != null) {
				ForceEndAbilitySpecify(empty.HashCode);
			}
		}
	}

	/// <summary>
	/// A count mismatch only logs an error and does not stop the restore. The loop copies up to the
	/// shorter length: with 3 abilities and 2 saved codes, indices 0 and 1 are updated and index 2
	/// keeps its current code.
	/// </summary>
	public void ResumeAbilityHashCodeList(string[] list) {
		if (mAbilityList.Count != list.Length) {
			Debug.LogError("ResumeAbilityHashCodeList Error !! ----------------------------------------");
		}

		for(int i = 0; i < mAbilityList.Count && i < list.Length; i++) {
			mAbilityList[i].HashCode = list[i];
		}
	}

	/// <summary>
	/// Brings a dead character back with full HP, live flags, the player tag, the idle clip, a
	/// refreshed HP gauge, visible state, and invincibility for
	/// BattleDefine.REVIVE_INVINCIBLE_TIME.
	/// </summary>
	public void Revive() 
	{
		m_GaugeController.getHitpointIns().Value = m_GaugeController.getHitpointIns().MaxValue; // 最大まで回復
		if (m_GaugeController.getHitpointCopyIns() != null)
		{
			// The copy gauge is optional. When it exists, it is synced to the main value that was
			// just refilled, so both gauges show the same HP.
			m_GaugeController.getHitpointCopyIns().Value = m_GaugeController.getHitpointIns().Value;
		}

		// 各種フラグのオフ
		m_isDead = false;

		// これ呼ばないと消えたミドルジョイント表示がしない
		status_controller.CallRevival();

		// タグ修正 
		this.gameObject.tag = Define._tag_players;

		// 初期アニメーションにする
		m_anim_clip = m_motion_setting.idle;
		// The telegram state is reset together with the idle clip, so the revived character starts
		// from a neutral state.
		m_character_state_telegram.state = CharacterStateTelegram.State.None;

		// ダメージ表示を消す
		GaugeController.hp_gauge_info.gauge_effect.SetActive(false);

		// HPゲージのサイズを直す
		GaugeController.ChangeSizeOfHPGauge();
		GaugeController.GetIParams(GaugeController.GaugeType.hp).ViewLabel();

		// 表示
		ChangeActive(true);

		// 無敵時間
		mInvincibleTime = BattleDefine.REVIVE_INVINCIBLE_TIME;

		Debug.Log("Revive {0} ------------------------------------------------", name);
	}

	/// <summary>
	/// Forwards to GaugeController, which holds the target. When GaugeController is missing, get
	/// returns null, and set does nothing and also leaves m_target_decide unchanged.
	/// </summary>
	public GameObject m_target_object // ターゲットのオブジェクト
	{
		get
		{
            if(GaugeController == null)
            {
                Debug.Log("Can't get target");
                return null;
            }

			// Target[キャラクターや建物などを含む] は GaugeControllerで管理されるように変更
			return GaugeController.GetTarget();
		}

		set
		{
            if(GaugeController == null)
            {
                Debug.Log("Can't set target: {0}", value);
                return;
            }

            // m_target_decide records whether a non-null target was assigned.
            if(value == null)
            {
                m_target_decide = false;
            }
            else
            {
                m_target_decide = true;
            }

			// Target[キャラクターや建物などを含む] は GaugeControllerで管理されるように変更
			GaugeController.SetTarget(value);
		}
	}

	/// <summary>
	/// The auto-play flag is read from BattleObjectController on every access. SearchTarget uses it
	/// to choose the search radius.
	/// </summary>
	private bool play_mode_auto
	{
		get
		{
			return SystemBase<BattleObjectController>.Instance.play_mode_auto;
		}
	}

	/// <summary>
	/// 攻撃対象のキャラクター情報
	/// </summary>
	private void SearchTarget()
	{
		// No retargeting happens during a skill or an attack, so the target stays fixed for their
		// whole duration.
		if (m_is_skill)
		{
			return;
		}
		if (m_is_attack)
		{
			return;
		}

		// 生きているかどうかをチェック
		if (m_target_object != null)
		{
			// A current target that is still alive is kept even when another enemy is closer. Only
			// a dead target is cleared and replaced.
			var temp = ObjectCharacterTemp.GetTemp<GaugeController>(m_target_object);
			if (temp.isAlive())
			{
				return;
			}
			m_target_object = null;
		}
		
		// In auto mode the radius is float.MaxValue, so any living target can be chosen. Otherwise
		// the search is limited to character_setting.search_radius.
		if (play_mode_auto)
		{
			m_target_object = GetNearestTargetByMaxRadius();
		}
		else
		{
			m_target_object = GetNearestTarget();
		}
	}

	/// <summary>
	/// ターゲットの取得 （生きていて 一番近い存在）
	/// </summary>
	public GameObject GetNearestTarget(float search_radius = 0f)
	{
		// A radius of 0 means "use the default", so a real radius of zero cannot be requested.
		// GetNearestTarget() uses character_setting.search_radius, and GetNearestTargetByMaxRadius
		// passes float.MaxValue.
		if (search_radius.Equals(0f))
		{
			search_radius = character_setting.search_radius;
		}

		GameObject target_object = null;
        if (ObjectCharacterBase.GetTargetList(m_tag_target) == null)
        {
            // 攻撃対象なし
            return target_object;
        }

		// Starting at float.MaxValue lets the first living candidate in range win. Because the
		// comparison is strict, the earlier of two equally distant candidates is kept. The method
		// returns null when nothing is in range.
		float target_distance = float.MaxValue;
		foreach (GameObject character in ObjectCharacterBase.GetTargetList(m_tag_target))
		{
			if (character == null)
			{
				continue;
			}
			// Entries without a GaugeController are skipped before isAlive is called on them.
			if (ObjectCharacterTemp.GetTemp<GaugeController>(character) == null)
			{
				continue;
			}
			if (ObjectCharacterTemp.GetTemp<GaugeController>(character).isAlive() == false)
			{
				continue;
			}
			float new_distance = Vector3.Magnitude(m_Transform.position - character.transform.position);

			if (new_distance > search_radius)
			{
				continue;
			}
			if (target_distance > new_distance)
			{
				target_object = character;
				target_distance = new_distance;
			}
		}

		return target_object;
	}

	/// <summary>
	/// Picks the closest living target that MathStatus.JudgeOnFavoredTarget accepts for this
	/// character, with no radius limit.
	/// </summary>
	public GameObject GetFavoredTarget()
	{
		
		GameObject target_object = null;
		if (ObjectCharacterBase.GetTargetList(m_tag_target) == null)
		{
			// 攻撃対象なし
			return target_object;
		}
		
		float target_distance = float.MaxValue;
		foreach (GameObject character in ObjectCharacterBase.GetTargetList(m_tag_target))
		{
			if (character == null)
			{
				continue;
			}

            var target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(character);
            if (!target_core.GaugeController.isAlive())
            {
                continue;
            }

            if (!MathStatus.JudgeOnFavoredTarget(this, target_core))
			{
				continue;
			}

			float new_distance = Vector3.Magnitude(m_Transform.position - character.transform.position);
			
			if (target_distance > new_distance)
			{
				target_object = character;
				target_distance = new_distance;
			}
		}
		
		return target_object;
	}

	/// <summary>
	/// Picks the nearest non-null item from ObjectGimmick.GetItemInfo, ignoring distance and state.
	/// A null or empty list gives null.
	/// </summary>
	public GameObject GetItemTarget()
	{

		GameObject target_object = null;
		GameObject[] list = ObjectGimmick.GetItemInfo();
		if (list == null || list.Length < 1)
		{
			// 攻撃対象なし
			return target_object;
		}
		
		float target_distance = float.MaxValue;
		foreach (GameObject item in list)
		{
			if (item == null)
			{
				continue;
			}
			float new_distance = Vector3.Magnitude(m_Transform.position - item.transform.position);
			
			if (target_distance > new_distance)
			{
				target_object = item;
				target_distance = new_distance;
			}
		}
		
		return target_object;
	}

	public GameObject GetNearestTargetByMaxRadius()
	{
		return GetNearestTarget(float.MaxValue);
	}

    /// <summary>
    /// Picks the nearest living target flagged as boss or keyman, with no radius limit.
    /// </summary>
    public GameObject GetBossTarget() {
		
		GameObject target = null;
		if (ObjectCharacterBase.GetTargetList(m_tag_target) == null) {
			// 攻撃対象なし
			return target;
		}
		
		float target_distance = float.MaxValue;
		foreach (GameObject item in ObjectCharacterBase.GetTargetList(m_tag_target)) {
			if (item == null) {
				continue;
			}

            CharacterCore target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(item); 

            if (!target_core.GaugeController.isAlive())
            {
                continue;
            }

            if (!(target_core.mIsBoss || target_core.mIsKeyman))
            {
                continue;
            }


			float new_distance = Vector3.Magnitude(m_Transform.position - item.transform.position);
			
			if (target_distance > new_distance)
			{
				target = target_core.gameObject;
				target_distance = new_distance;
			}
		}
		
		return target;
	}

	/// <summary>
	/// Returns FieldInterface.TargetPlayer only when it is a different object at least 4 units
	/// away. At a distance of 3.5 the result is null; at 4 or more it is the player object.
	/// </summary>
	public GameObject GetControlPlayer()
	{
		if ((FieldInterface.TargetPlayer).Equals(gameObject))
		{
			// 操作キャラクターなら
			return null;
		}
		// 一番近い位置の操作キャラクター
		float distance = Vector3.Magnitude(m_Transform.position - FieldInterface.TargetPlayer.transform.position);
		if (distance < 4)
		{
			return null;
		}
		return FieldInterface.TargetPlayer;
	}
#region SKILL

	public SkillSetting skill_setting
	{
		get
		{
			return m_skill_setting;
		}
	}

	/// <summary>
	/// スキル使用中かどうか
	/// </summary>
	public bool IsSkill
	{
		get
		{
			return m_is_skill;
		}
	}

	/// <summary>
	/// 進行方向に向いて攻撃しているのか、相手の方向に向いて攻撃しているのか
	/// </summary>
	public bool IsFromTheir
	{
		get
		{
			// A range_type of 1 means the character faces the target from where it stands. Any
			// other value makes CallSuperAttack move the character beside the target and move it
			// back afterwards.
			return m_skill_setting.range_type.Equals(1);
		}
	}

	/// <summary>
	/// スキルのセッティング
	/// </summary>
	private void SettingSkillList()
	{
		// Looks up the skill by skill_style, registers the clip's animation events once, and
		// stores m_skill_setting. The method returns without storing anything when the style is
		// empty, is not in the master table, or has no clip on this model.
		if (string.IsNullOrEmpty(m_character_setting.skill_style))
		{
			return;
		}
		if ((MST_SKILL_SETTING.Count <= 0) || (!MST_SKILL_SETTING.ContainsKey(m_character_setting.skill_style)))
		{
			return;
		}
		SkillSetting SK = MST_SKILL_SETTING[m_character_setting.skill_style];
		// アニメーションクリップの取得
		string clip_name = GetClip(SK.motion);
		if (base.animation[clip_name] == null)
		{
			Debug.LogWarning("not hove animation clip! \n ...name {0}/ at {1}", clip_name, gameObject);
			return;
		}
		
		// アニメーションクリップの被りのチェック
		AnimationClip clip = base.animation[clip_name].clip;
		// AnimationEventManager tracks clips that already carry events. When this clip is already
		// listed, only the setting is stored, so its events are not registered a second time.
		if (AnimationEventManager.Instance.clips.Contains(clip))
		{
			Debug.Log("deplicate animation clip \n ...name {0}/ at {1}/ clip:{2}", clip_name, gameObject, clip);

			m_skill_setting = SK;
			return;
		}
		// The clip is recorded before the collider check below. A later call with the same clip
		// therefore takes the branch above, whatever the result of that check.
		AnimationEventManager.Instance.clips.Add(clip);
		
		// セッティングのチェック
		if (!ColliderController.CheckSkillColliderName(SK))
		{
			// When the skill's collider names fail the check, the method returns and
			// m_skill_setting is not assigned.
			return;
		}
		if (!string.IsNullOrEmpty(SK.comboskill) )
		{
			SetComboSkillParam(SK.comboskill);
		}
		// Event times are in seconds from the start of the clip. Frame-based values (hit_frame,
		// call_frame) are multiplied by BattleDefine._battle_frame_time, while effect, sound and
		// trans times are used as given.
		SystemBase<BattleObjectController>.Instance.PreCallSkillSpace(SK.skill_type);
		// イベントセット
		SetEvent(SK.motion, skillEventName.StartMotion.ToString(), 0);
		// エフェクトイベントセット
		if (SK.skill_start_fxs != null && SK.skill_start_fxs.Length > 0)
		{
			// One StartEffect event is registered per start effect, carrying its index i, so
			// StartEffect(num) reads skill_start_fxs[num].
			for (int i = 0; i < SK.skill_start_fxs.Length; i++)
			{
				// 呼び出し時間
				float startFx = SK.skill_start_fxs[i].getTime;
				// アニメーションイベントの登録
				SetEvent(SK.motion, skillEventName.StartEffect.ToString(), startFx, i);
			}
		}
		// ダメージのタイミング
		SetEvent(SK.motion, skillEventName.HitTimming.ToString(), SK.hit_frame * BattleDefine._battle_frame_time);
		// サウンドのタイミング
		if (SK.skill_sounds != null && SK.skill_sounds.Length > 0)
		{
			// Each sound event carries its index, so CallSound(num) plays skill_sounds[num] at
			// that sound's call_time.
			for (int i = 0; i < SK.skill_sounds.Length; i++)
			{
				SoundSettings SS = SK.skill_sounds[i];
				// アニメーションイベントの登録
				SetEvent(SK.motion, skillEventName.CallSound.ToString(), SS.call_time, i);
			}
		}
		if (SK.skill_hit_set != null && SK.skill_hit_set.Length > 0)
		{
			// The hit index map is rebuilt only when the skill has hit sets, just before
			// SetEventCallHit registers each one.
			m_skill_hit_index_list = new Dictionary<int, int>();
			for (int i = 0; i < SK.skill_hit_set.Length; i++)
			{
				SetEventCallHit(SK.motion, SK.skill_hit_set[i], i);
			}
		}

		if (SK.skill_weapon_set != null && SK.skill_weapon_set.Length > 0)
		{
			// アニメーションイベントの登録
			for (int i = 0; i < SK.skill_weapon_set.Length; i++)
			{
				// Weapon-change events fire at call_frame converted to seconds and carry their
				// index into skill_weapon_set.
				SetEvent(SK.motion, skillEventName.CallChangeWeapon.ToString(), SK.skill_weapon_set[i].call_frame * BattleDefine._battle_frame_time, i);
			}
		}
		// Only the first trans setting is used, and only when its start is non-negative and
		// earlier than its end. Parameter 0 hides the meshes and parameter 1 shows them again, so
		// a start of 0.5 and an end of 1.2 hide the model from 0.5 s to 1.2 s.
		if (SK.trans_settings != null 
		    && 0 < SK.trans_settings.Length 
		    && 0 <= SK.trans_settings[0].start_time 
		    && SK.trans_settings[0].start_time < SK.trans_settings[0].end_time)
		{
			SetEvent(SK.motion, skillEventName.TransEvent.ToString(), SK.trans_settings[0].start_time, 0);
			SetEvent(SK.motion, skillEventName.TransEvent.ToString(), SK.trans_settings[0].end_time, 1);
		}
		// The setting is stored last, so a run that returned early on any check leaves
		// m_skill_setting unassigned.
		m_skill_setting = SK;
	}

	/// <summary>
	/// イベント セットするだけ
	/// </summary>
	private void SetEvent(string motion, string function_name, float time, int parameter = 0)
	{
		// Builds an event that calls function_name on this object with parameter as its int
		// argument, and attaches it to the clip that GetClip resolves from motion.
		AnimationEvent motion_end_player = new AnimationEvent();
		motion_end_player.functionName = function_name;
		motion_end_player.time = time;	// 再生から呼び出し開始までの時間(モーションのファイルにある「イベントを呼び出すモーションタイム」の座標ではない)
		motion_end_player.intParameter = parameter;
		
		AnimationCaller.AddEvent(gameObject, GetClip(motion), motion_end_player);
	}

	/// <summary>
	/// アビリティ発動
	/// </summary>
	private IEnumerator CallSuperAttack()
	{
		Debug.Log("Called Skill To CallSuperAttack");
		// Runs the super attack in order: cut-in, then production camera, then fade, then ready
		// camera, then the skill clip. Each yield spreads a step over a frame.
		SystemBase<BattleObjectController>.Instance.PreCallSkillSpace(m_skill_setting.skill_type);

        yield return true;

		// With no targets in range, field input is re-enabled and the coroutine ends before
		// m_is_skill is set.
		if (m_skill_targets.Count < 1)
		{
            LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
			// アタック中なので
			yield break;
		}

		// スキル、バトル 両方の処理でそれぞれ開かれているかもしれない
		SystemBase<SkillDialogController>.Instance.CloseDialog();
		
		// コマンドの途中遷移禁止
		m_is_skill = true;
		SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_FinishAttack.ToString(), null);
		// カットイン表示
		if (skill_setting.common_type >= 1)
		{
			SystemBase<SkillCutinCommonController>.Instance.CallCutin();
			// common_type 1 or above uses the common cut-in and anything else uses the unique one.
			// The wait polls once per frame until IsEnd, and the end flag is then cleared so the
			// next cut-in can be waited on.
			while(!SystemBase<SkillCutinCommonController>.Instance.IsEnd)
			{
				yield return true;
			}
			SystemBase<SkillCutinCommonController>.Instance.ClearEndFlag();
		}
		else
		{
			SystemBase<SkillCutinUniqueController>.Instance.CallCutin();
			while(!SystemBase<SkillCutinUniqueController>.Instance.IsEnd)
			{
				yield return true;
			}
			SystemBase<SkillCutinUniqueController>.Instance.ClearEndFlag();
		}

		// Only targets whose mWeaponAtkType is NONE are turned toward this character and forced to
		// idle. All other targets stay as they are.
		foreach (GameObject character in m_skill_targets)
		{
			// 射撃キャラク以外に
			var temp = ObjectCharacterTemp.GetTemp<CharacterCore>(character);
			if (temp.mWeaponAtkType.Equals(CharacterCore.eWeaponAtkType.NONE))
			{
				character.transform.LookAt(m_Transform);
				temp.PlayIdleForcing();
			}
		}
	
		SystemBase<BattleObjectController>.Instance.CallStartSkillSpace(m_skill_setting.skill_type);
		// ポーズする
		m_isRunning = true;
		// スキルのクールタイムリセット
		ClearSkillCoolTime();
        
        FieldInterface.ChangeSkillRangeMarkerActive(false);
		m_SkillRangeCollider.renderer.enabled = false;
        
        // スキルを使用中の敵にターゲットロックオン表示
        SystemBase<BattleObjectController>.Instance.SetUnLockOn();
        
        // 他のキャラクターを非表示
        ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(false, m_skill_targets, m_GameObject);
        
        // HP表示を消す
        SystemBase<BattleObjectController>.Instance.OffBattlePanel();
 
        BackGroundFrame.ScreenFilter type = BackGroundFrame.ScreenFilter.ScreenWhite;
        bool is_camera_end = false;
        // The production camera telegram calls this closure when it finishes. The closure sets the
        // flag that the wait loop below polls.
        System.Action camera_end_action = () => {
            is_camera_end = true;
        };

        // キャラアニメーションをLOOP型のIdleからaction型のIdleに遷移させる.
        AnimationPlay(motion_setting.idle, false);

        CameraEntity_TargetTelegram production_telegram = new CameraEntity_TargetTelegram();
        production_telegram.SetCallback(camera_end_action).Set(CameraEntity_Default.CameraOrder.skill_triggered_production.ToString(), gameObject, true, false);

        yield return true;

        ParticleController.View(gameObject, "eff_cm_0220_00", "EFT_once");

        // Polls once per frame until the production camera reports that it has finished.
        while (!is_camera_end) {
            yield return true;
        }


        ACIFader screen = BackGroundFrame.getScreenFader(type);
        screen.setStepTime(DevelopPlayerSettings.instance.battleOtherSetting.Skill_Production_Fade_Time);
        screen.toActionOfReset();
        // Waits the same time the fader was given as its step time, so the reset fade has run its
        // course before the next step.
        yield return new WaitForSeconds(DevelopPlayerSettings.instance.battleOtherSetting.Skill_Production_Fade_Time);

        ACIFader fade = BackGroundFrame.getScreenFader(type);
        if (fade)
        {
            fade.toChange = true;
        }

        // The skip button calls SkillSkip, which restarts the finishing stage early.
        SkipButtonController.SetActive(true, () => { SkillSkip(); });

        CameraEntity_TargetTelegram ready_telegram = new CameraEntity_TargetTelegram();
        ready_telegram.Set(CameraEntity_Default.CameraOrder.skill_ready.ToString(), gameObject, true, false);

        yield return true;

        m_GaugeController.SetSkillSetting(m_skill_setting);
        
        // スキルの音声
        if(skill_setting.common_type >= 1)
        {
            AudioClipsetting.play(AudioClipsetting.Call.on_skill, this);
        }
        else
        {
            AudioClipsetting.play(AudioClipsetting.Call.on_special_skill, this);
        }
        if (!string.IsNullOrEmpty(m_skill_setting.abnormal))
        {
            mAddAbnormalStatus.SetAddAbnormalStatusParam(gameObject, m_skill_setting.abnormal);
        }

        m_character_state_telegram.state = CharacterStateTelegram.State.Attack;

        (CameraController.Get() as CameraEntity_Default).systemuse_SmoothCamera = true;
		(CameraController.Get() as CameraEntity_Default).setCameraTarget(gameObject);

        CameraEntity_TargetTelegram animation_telegram = new CameraEntity_TargetTelegram();
        animation_telegram.Set(this, m_skill_setting.getSuperAttackCamera(false));

		// 武器表示
		setWeapon(character_setting.weapon_skill);
		SystemBase<BattleObjectController>.Instance.OffPlayerSkillEffect();

		//モデルからターゲットのキャラの方を見る角度をを取得
		Vector3 angles = m_target_object.transform.localEulerAngles;
		//ターゲットに向く（滑るのを防ぐため常に向く）
		m_target_object.transform.LookAt(m_Transform);

		// When not IsFromTheir, the position is saved and the character is placed motion_distance
		// along the target's forward. The target was just turned to face this character, so with a
		// distance of 2 the character lands 2 units from the target on the side it came from.
		if (IsFromTheir)
		{
			m_Transform.LookAt(m_target_object.transform);
		}
		else
		{
			// フィールドキャラのいた位置を保存
            before_skill_position = m_Transform.position;
			// フィールドキャラを移動させる
			m_Transform.position = m_target_object.transform.position + m_target_object.transform.forward * m_skill_setting.motion_distance;

			// 遠隔キャラが敵に少し近づいて、攻撃し、また元の位置に戻る
			m_Transform.LookAt(m_target_object.transform);
		}
		// カッコ良く決める
		if (m_target_object != null)
			if(!ObjectCharacterTemp.GetTemp<CharacterCore>(m_target_object).mWeaponAtkType.Equals(eWeaponAtkType.NONE))
			{
				// A target whose weapon attack type is not NONE gets its original rotation back,
				// so only NONE-type targets stay turned toward this character.
				m_target_object.transform.localEulerAngles = angles;
			}
		// アニメーション 再生
		AnimationPlay(GetClip(m_skill_setting.motion), false);
	}

    // スーパーアタックが終了したかどうかの確認.
    private void isFinishSuperAttack()
    {
        // ボス以外、またはボスが生き残っていたら判定しない.
        if (!IsBoss || this.GaugeController.isAlive())
        {
            // Only the death of a boss counts. In that case a finish status with isFinish set to
            // true is stored on the Quest instance.
            return;
        }

        Quest.FinishMoveStatus status = new Quest.FinishMoveStatus();

        status.isFinish = true;

        var main_menu = LocationEntityBase<Quest>.getInstance();
        
		main_menu.isFinishSuperAttack = status;
    }
	
	/// <summary>
	/// 目の前のキャラクターを探す
	/// </summary>
	private bool GetRangeOfTarget()
	{
		// Clears the old target and lock-ons, then collects every living target whose collider
		// touches m_SkillRangeCollider, locking on to each one. It returns true when at least one
		// target was collected.
		bool result = false;
		m_target_object = null;
		ClearTarget();
		CharacterCore core;
		
		float target_distance = float.MaxValue;
		if(IsFromTheir)
		{
			// Starting at float.MinValue turns the search into a maximum. For distances of 2, 5
			// and 3, IsFromTheir picks 5 and the other case picks 2.
			target_distance = float.MinValue;
		}
		if (ObjectCharacterBase.GetTargetList(m_tag_target) == null)
		{
			// 攻撃対象なし
			return result;
		}
		foreach (GameObject character in ObjectCharacterBase.GetTargetList(m_tag_target))
		{
			if (character == null)
			{
				continue;
			}
			core = ObjectCharacterTemp.GetTemp<CharacterCore>(character);
			if (!core.GaugeController.isAlive())
			{
				continue;
			}
			// ターゲットのコライダーに距離判定のコライダーが触れているなら範囲内
			if (core.CheckOnJudgeCollider(m_SkillRangeCollider)){
				// Distance is measured from the range collider, not from this character, and only
				// decides which target becomes m_target_object.
				float new_distance = Vector3.Magnitude(m_SkillRangeCollider.transform.position - character.transform.position );
				
				if (
					(!IsFromTheir && target_distance > new_distance) 
					|| (IsFromTheir && target_distance < new_distance))
				{
					target_distance = new_distance;
					m_target_object = character;
				}
				// ロックオン表示
				SystemBase<BattleObjectController>.Instance.SetLockOn(character);
				
				// 当たり判定のあるプレイヤーは全て格納
				m_skill_targets.Add(core.gameObject);
			}
		}
		
		if (m_skill_targets.Count > 0)
		{
			// 範囲内に存在できた
			result = true;
		}
		
		return result;
	}
	
	/// <summary>
	/// 範囲内のターゲットを全て解除する
	/// </summary>
	private void ClearTarget()
	{
		// Removes the lock-on display and empties m_skill_targets. Both GetRangeOfTarget and the
		// end of FinalSkillCoroutine rely on this.
		SystemBase<BattleObjectController>.Instance.SetUnLockOn();
		m_skill_targets.Clear();
    }

    /// <summary>
    /// Runs from the time-0 event on the skill clip and again from SkillSkip. Objects matching
    /// ObjectEnemy get the enemy coroutine. is_skip is reset so the skip button works for the new
    /// run.
    /// </summary>
    void StartMotion()
    {
		SkillCorutine = null;

		is_skip = false;

		if (ObjectEnemy.IsMatchType(gameObject))
		{
			SkillCorutine = FinalEnemySkillCoroutine();
		}
		else
		{
			SkillCorutine = FinalSkillCoroutine();
		}

		StartCoroutine(SkillCorutine);
    }

    /// <summary>
    /// A skip is ignored when one has already been made in this run or when the idle clip is
    /// current. Otherwise the finishing coroutine is stopped, idle is played and spawned effects
    /// are destroyed. StartMotion then starts it again, and because the skill clip is no longer
    /// playing, its wait loop exits at once and cleanup runs.
    /// </summary>
    public void SkillSkip()
    {
        if(is_skip)
        {
            return;
        }

		if (m_anim_clip.Equals(motion_setting.idle))
		{
			return;
		}

        is_skip = true;

        StopCoroutine(SkillCorutine);
        SkipButtonController.SetActive(false, null);

        AnimationPlay(motion_setting.idle, false);
        

        foreach (ParticleController child in tmpEffect)
        {
            if (child == null)
            {
                UnityEngine.Object.Destroy(child);
                continue;
            }

            // Each effect object is destroyed first and then the controller's own object; the list
            // is emptied after the loop.
            foreach (GameObject child2 in child.effects)
            {
                if(child2.gameObject)
                {
                    UnityEngine.Object.Destroy(child2.gameObject);
                }
            }

            if(child.gameObject)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

        }

        tmpEffect.Clear();

        StartMotion();
    }

    private IEnumerator FinalSkillCoroutine()
    { 
		// Polls once per frame until the skill clip stops playing, whether it ended normally or
		// was replaced by idle.
		while (true)
		{
			//モーションが再生中・・
			if (!AnimationCaller.CheckPlaying(gameObject, GetClip(m_skill_setting.motion)))
			{
				break;
			}
			yield return true;
		}

        // 状態異常.
        if (string.IsNullOrEmpty(m_character_setting.Abnormal))
        {
            // When the character has no abnormal setting, the literal "NONE" is passed instead. In
            // both cases the character's own setting replaces the skill abnormal applied in
            // CallSuperAttack.
            mAddAbnormalStatus.SetAddAbnormalStatusParam(gameObject, "NONE");           
        }
        else
        {
            mAddAbnormalStatus.SetAddAbnormalStatusParam(gameObject, m_character_setting.Abnormal);
        }
        
        // Moves the character back to the position saved in CallSuperAttack; this applies only
        // when it was moved there.
        if (!IsFromTheir)
        {
            // フィールドキャラの位置を戻す
            m_Transform.position = before_skill_position;
            before_skill_position = Vector3.up;
        }

        AnimationPlay(m_motion_setting.idle, false);
		
		// 武器非表示
		setWeapon(character_setting.weapon_default);
		
		// SP使用
		UseSkillPoint();	// m_character_setting.skill_pointを使用するので先に処理
		
		// 時間を戻す
		Time.timeScale = LocationEntityBase<QuestMainMenu>.getInstance().timeScale;
		// The time scale is restored from QuestMainMenu before the camera goes back to the field.
		FieldInterface.setCamera();
		
		yield return true;

		SystemBase<BattleObjectController>.Instance.CallEndSkillSpace(m_skill_setting.skill_type);
		// 背景を 戻す
		SystemBase<BattleObjectController>.Instance.OffSuperAttackBackGround();
		
		// 他のキャラクターを表示
		ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(true, m_skill_targets, m_GameObject);
		
		// HP表示
		SystemBase<BattleObjectController>.Instance.OnBattlePanel();
		
        // スキップボタン非表示
        SkipButtonController.SetActive(false, null);
        
        // クイックスキル表示
		m_SkillRangeCollider.renderer.enabled = true;
		// Every target is forced back to idle before damage is applied.
		foreach (GameObject target in m_skill_targets)
		{
			CharacterCore TargetChar = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
			TargetChar.PlayIdleForcing();
		}

		yield return new WaitForSeconds(0.25f);		//フィーバースキップゲージが出る時間まで遅らせている
		// Damage is applied here after the short delay, not in HitTimming, which plays only the
		// hit effects.
		DamageTimming();
		
		yield return new WaitForSeconds(1f);
		// The skill range stays visible for one second after damage, then is hidden again.
		m_SkillRangeCollider.renderer.enabled = false;

		APEvent_PlayerGuide.checkTutorialBossStage();

        // Skill and attack state, the dialog and input are released before the combo skill runs.
        // ClearTarget comes last, so m_skill_targets stays filled through DamageTimming.
        m_is_skill = false;
        SetAttackEnd();
		SystemBase<SkillDialogController>.Instance.use_skill = false;
		LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
		// スキル解除したので操作
		FieldInterface.getInstance().toNextTouch();
		
        APEvent_QuestMainMenu.Event_Character_SetPuase(true);
        
         SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(true);

        APEvent_QuestMainMenu.Event_Change_Active(true);

		if (!string.IsNullOrEmpty(m_skill_setting.comboskill) )
		{
			ExecComboSkill();
		}

		// ボスチュートリアル.
		if(APEvent_PlayerGuide.isTutorialBossStage())
		{
			// In the boss tutorial stage, the cool time is set to set_cooling_time instead of the
			// value left by the reset in CallSuperAttack.
			m_skill_cool_time = set_cooling_time;
			CheckSkillStatusToController();
		}

		ClearTarget();
		yield break;

    }
	/// <summary>
	/// トランスイベントです。
	/// テクスチャなどを非表示にします
	/// </summary>
	/// <param name='num'>
	/// Number.
	/// </param>
	void TransEvent(int num)
	{
		Debug.Log("Called TransEvent {0}", num);
		// Parameter 0 hides every skinned mesh under this object and any other value shows them,
		// matching the two events registered for trans settings.
		bool renderer_active = num.Equals(0) ? false : true;
		SkinnedMeshRenderer[] SkinnedMeshRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer render in SkinnedMeshRenderer)
		{
			render.renderer.enabled = renderer_active;
		}
	}
	/// <summary>
	/// スキルに定義されているエフェクトを呼ぶイベント
	/// </summary>
	/// <param name="num"></param>
	void StartEffect(int num)
	{
		Debug.Log("Called StartEffect {0}", num);
		// The first effect event switches the state to AttackMotionPlay, and the effect at index
		// num is played from this object toward m_target_object.
		if (!m_character_state_telegram.state.Equals(CharacterStateTelegram.State.AttackMotionPlay))
		{
			m_character_state_telegram.state = CharacterStateTelegram.State.AttackMotionPlay;
		}
		// エフェクトの呼び出し
		FxSettings FX = m_skill_setting.skill_start_fxs[num];
		CallEffect(FX, gameObject, m_target_object);
	}

    /// <summary>
    /// こうげきのタイミング
    /// </summary>
	void HitTimming(int num)
	{
		Debug.Log("Called HitTimming");
		// Sets the impact state, turns the character toward the target unless IsFromTheir, and
		// plays the hit effect on each target when range_object is set. The element's hit effect
		// settings are then cleared.
		m_character_state_telegram.state = CharacterStateTelegram.State.AttackImpact;
		if (IsFromTheir)
		{
			// 手から放たれる
		}
		else
		{
			// カッコ良く決める
			m_Transform.LookAt(m_target_object.transform);
		}
		// 当たり判定の名前が定義されていないオブジェクトは、範囲のみを使用するもの(寄生など)
		if (!string.IsNullOrEmpty(m_skill_setting.range_object))
		{
			foreach (GameObject target in m_skill_targets)
			{
				var target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
				target_core.SkillHitEffect(gameObject, GaugeController.element, m_skill_setting.hit_motion);
			}
		}
		// 属性エフェクトをリセットする
		GaugeController.element.fx_hit_settings  = null;
	}

    /// <summary>
    /// ダメージ判定のタイミング
    /// </summary>
	void DamageTimming()
	{
		Debug.Log("Called DamageTimming");
		// 当たり判定の名前が定義されていないオブジェクトは、範囲のみを使用するもの(寄生など)
		if (!string.IsNullOrEmpty(m_skill_setting.range_object))
		{
			// Applies skill damage to every collected target, with a push power computed for each
			// target separately; nothing happens when range_object is empty.
			foreach (GameObject target in m_skill_targets)
			{
				var target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
				float push_power = GetPushPower(target);
				target_core.OnSkillDamage(m_GameObject, push_power);
			}
		}
	}
	/// <summary>
	/// こうげきのタイミング
	/// </summary>
	void CommonHitTimming(int num)
	{
		// Unlike HitTimming, this plays the hit motion and applies damage in the same call for
		// each target.
		Debug.Log("Called CommonHitTimming");
		m_character_state_telegram.state = CharacterStateTelegram.State.AttackImpact;
		if (IsFromTheir)
		{
			// 手から放たれる
		}
		else
		{
			// カッコ良く決める
			m_Transform.LookAt(m_target_object.transform);
		}
		// 当たり判定の名前が定義されていないオブジェクトは、範囲のみを使用するもの(寄生など)
		if (!string.IsNullOrEmpty(m_skill_setting.range_object))
		{
			foreach (GameObject target in m_skill_targets)
			{
				var target_core = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
				float push_power = GetPushPower(target);
				target_core.CommonSkillHitMotion(m_GameObject, m_skill_setting.hit_motion);
				target_core.OnSkillDamage(m_GameObject, push_power);
			}
		}
	}

    /// <summary>
    /// スキルサウンドを鳴らす
    /// </summary>
    /// <param name="num"></param>
	void CallSound(int num)
	{
		Debug.Log("Called CallSound {0}", num);
		SoundSettings SS = m_skill_setting.skill_sounds[num];
		AudioClipsetting.play(SS.clip_name, this, SS.is_loop);
		// num is the index carried by the event registered in SettingSkillList. For a looping
		// sound, a new Timer component is added on every call, and it calls stopSeLoop after
		// loop_time seconds.
		if (SS.is_loop) {
			//ループSEの場合、setLoopをtrueに設定し、
			//メモリ上に保持しておかないとサウンドの切り替え後に
			//SEの再生が停止されてしまう。
			//一定時間後にループSEを停止する。
			Timer timer = gameObject.AddComponent<Timer> ();
			float call_time = SS.loop_time;
			timer.WaitForCallback (call_time, () => {
				AudioClipsetting.stopSeLoop ();
			});
		}
	}

#endregion
}
