/*
 * Runs a character's battle skills, weapon switching and enemy behaviour. SetEventCallHit turns
 * skill hit sets into animation events, and CallHit later resolves each event's key back to its
 * hit set to play reactions and effects on every skill target. initWeapon and setWeapon keep one
 * visible weapon from the children of the weapon node. For enemies, UpdateEnemyMove chooses among
 * normal attacks, skills and homing toward players. A special skill runs from ExecEnemySpecial
 * through CallEnemySkill and EnemySuperAttackCorutine, and FinalEnemySkillCoroutine undoes the
 * staging. These steps share m_skill_targets, mHomingTarget, the range collider and the m_is_skill
 * and m_is_attack flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクター Core クラス.
/// 
/// ・敵が持つパラメータ
/// ・味方が持つパラメータ
/// ・キャラクターデフォルト
/// </summary>
public partial class CharacterCore : MonoBehaviour
{
#region EnemyAI Variables
	
	/// <summary>
	/// Wraps mHomingTarget, which PlayerHomingMove and UseEnemySkill also set and clear directly.
	/// </summary>
	public GameObject HomingTarget {
		get {
			return mHomingTarget;
		}
		set {
			mHomingTarget = value;
		}
	}
#endregion
	
#region Instance Method
	
#region BattleSkill Event Functions

	/// <summary>
	/// Reached from an animation event with the key that SetEventCallHit gave it. A key missing
	/// from m_skill_hit_index_list is ignored. The key's value indexes skill_hit_set, and every
	/// current skill target then plays that hit motion without looping.
	/// </summary>
	private void CallHit(int num)
	{
		Debug.Log("Called CallHit {0}", num);
		
		if(m_skill_hit_index_list == null || m_skill_hit_index_list.Count <= 0 || !m_skill_hit_index_list.ContainsKey(num))
			return;
		
		CharacterCore targetCore;
		
		SkillHitSet hitSet = m_skill_setting.skill_hit_set[m_skill_hit_index_list[num]];
		
		foreach(GameObject targetObject in m_skill_targets)
		{
			targetCore = ObjectCharacterTemp.GetTemp<CharacterCore>(targetObject);
			
			targetCore.AnimationPlayMotionForcing(hitSet.motion, false);
			
			// Each hit effect is spawned through the target's own CallEffect, with the target
			// passed as both caller and target.
			if(hitSet.skill_hit_fxs != null && hitSet.skill_hit_fxs.Length > 0)
			{
				for(int i = 0; i < hitSet.skill_hit_fxs.Length; i++)
					targetCore.CallEffect(hitSet.skill_hit_fxs[i], targetObject, targetObject);
			}
		}
	}
	
	/// <summary>
	/// Keys come from the list's current count, so successive calls hand out 0, 1, 2 and so on, and
	/// several keys can map to the same hit set index.
	/// </summary>
	private void SetEventCallHit(string motion, SkillHitSet skill_hit_set, int index)
	{
		int key = m_skill_hit_index_list.Count;
		
		if(skill_hit_set.is_loop)
		{
			// A looping hit fires once per repeat_frame from call_frame up to end_frame inclusive,
			// so repeat_frame must be positive. Example: call 10, end 30, repeat 10 gives events
			// at frames 10, 20 and 30 under keys k, k+1 and k+2.
			for(int call = skill_hit_set.call_frame; call <= skill_hit_set.end_frame; call += skill_hit_set.repeat_frame)
			{
				// Frames are converted to seconds by multiplying by the battle frame time.
				SetEvent(motion, skillEventName.CallHit.ToString(), call * BattleDefine._battle_frame_time, key);
				m_skill_hit_index_list.Add(key, index);
				// Recounting after the Add gives the next event a fresh key.
				key = m_skill_hit_index_list.Count;
			}
		}
		else
		{
			SetEvent(motion, skillEventName.CallHit.ToString(), skill_hit_set.call_frame * BattleDefine._battle_frame_time, key);
			m_skill_hit_index_list.Add(key, index);
		}
	}
	
	/// <summary>
	/// Unlike CallHit, num indexes skill_weapon_set directly rather than going through the hit key
	/// map.
	/// </summary>
	private void CallChangeWeapon(int num)
	{
		Debug.Log("Called CallChangeWeapon {0}", num);
		
		setWeapon(m_skill_setting.skill_weapon_set[num].weapon);
	}
#endregion
	
#region Tool Functions
	
	/// <summary>
	/// Asks obj's CharacterCore for the child name tied to blockname. It returns that child when
	/// the name is non-empty and the child exists, and otherwise returns obj unchanged.
	/// </summary>
	public UnityEngine.GameObject DecideJoint(UnityEngine.GameObject obj, string blockname)
	{
		// joint 情報を取得
		var jointInfo = ObjectCharacterTemp.GetTemp<CharacterCore>(obj).GetJointInfo(blockname);
		
		if( obj != null && !string.IsNullOrEmpty(jointInfo) && obj.transform.FindChild(jointInfo) != null)
			obj = obj.transform.FindChild(jointInfo).gameObject;
		
		return obj;
	}
	
	private void CallEffect(FxSettings fx, GameObject caller, GameObject target = null)
	{
		ParticleController view = null;
		// fx_target selects the anchor. 0 attaches to the caller's joint and 1 to the target's
		// joint. 2 passes both objects without joint lookup. Any other value spawns nothing, but
		// pruning still runs.
		switch (fx.fx_target) {
			case 0:
				caller = DecideJoint(caller , fx.fx_block);
				view = ParticleController.View (caller, fx.fx_name, fx.fx_type);
				break;
			case 1:
				target = DecideJoint(target, fx.fx_block);
				view = ParticleController.View (target, fx.fx_name, fx.fx_type);
				break;
			case 2:
				view = ParticleController.View (caller, target, fx.fx_name, fx.fx_type);
				break;
			default:
				break;
		}
		
		// Prunes the effect list before adding.
		lock(tmpEffect)
		{
			for(int i=0; i<tmpEffect.Count; i++)
			{
				var particle = tmpEffect[i];
				if(particle == null)
					continue;
				// Unity's bool conversion is false once the particle's GameObject has been
				// destroyed, so only such entries are removed here. Null entries are skipped and
				// left in place.
				if(!particle.gameObject)
					tmpEffect.RemoveAt(i);
			}
		}
		
		// A view is recorded only when one was actually created.
		if (view)
			tmpEffect.Add (view);
	}
#endregion
	
#region UseSkill

	/// <summary>
	/// 必殺技を行います
	/// </summary>
	/// <returns><c>true</c>, if skill was used, <c>false</c> otherwise.</returns>
	public bool UseSkill()
	{
		bool result = false;
		
		// The result depends only on having a target. It is true even when IsUseSkill fails and no
		// super attack starts, and field input is turned off in both cases.
		if(m_skill_targets.Count < 1)
			return result;
		
		result = true;

		LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
		
		if(IsUseSkill())
			StartCoroutine(CallSuperAttack());
		
		return result;
	}
	
	/// <summary>
	/// middle state to UseSkill.
	/// </summary>
	public void PreUseSkill()
	{
		// Call touch frame event
		SystemBase<BattleObjectController>.Instance.OnPlayerSkillEffect(m_GameObject);
		
		// その他フレームのon
		SystemBase<BattleObjectController>.Instance.OnSuperAttackBackGround();
		
		// 範囲コライダー変数に入る
		SystemBase<ColliderController>.Instance.CallCollider(m_skill_setting.range_object);
		
		// range_distance sizes the on-field range marker. The same value is the outer radius in
		// UseEnemySkill's range test.
		float skillrange = m_skill_setting.range_distance;
		
		// skillrangemarkerのon
		FieldInterface.ChangeSkillRangeMarkerActive(true, m_GameObject, skillrange);
		
		// 範囲オブジェクトが読み込まれていなければ、Nullで読み込む
		if (SkillRangeCollider == null) 
		{
			// The range collider is created lazily on first use. It is then shown at the
			// character's position and facing.
			this.UseSkillRangeObject();
		}
		
		SkillRangeCollider.renderer.enabled = true;
		SkillRangeCollider.transform.position = m_Transform.position;
		SkillRangeCollider.transform.eulerAngles = m_Transform.eulerAngles;

		//スキルボタンの表示管理
		StartCoroutine(SkillEnabeldCheck());
	}

	private IEnumerator SkillEnabeldCheck()
	{
		// Waits one frame so the range test runs after the collider has been moved into place.
		yield return true;
		var isEnable = GetRangeOfTarget();

		// ボタンの表示管理
		SystemBase<SkillDialogController>.Instance.ChangeButtonEnabeld(isEnable);
		// In tutorial stages, the same in-range result is also handed to the tutorial controller.
		if (APEvent_PlayerGuide.isTutorialStage()) {
			SystemBase<TutorialBattleController>.Instance.SkillRangeInEnemy = isEnable;
		}
	
	}

	/// <summary>
	/// スキルの使用をキャンセルする
	/// </summary>
	public void CancelSkill()
	{
		// Undoes PreUseSkill. It clears the skill flag, the effects, the background, the targets
		// and the marker, hides the collider, resets the camera and passes control to the next
		// touch.
		m_is_skill = false;
		
		// Call touch frame event
		SystemBase<BattleObjectController>.Instance.OffPlayerSkillEffect();
		
		// その他フレームのoff
		SystemBase<BattleObjectController>.Instance.OffSuperAttackBackGround();
		
		// ターゲットを消去
		ClearTarget();
		
		// skillrangemarkerのoff
		FieldInterface.ChangeSkillRangeMarkerActive(false, null, 1.0f);
		
		// プレイヤーを見る
		this.m_SkillRangeCollider.renderer.enabled = false;
		FieldInterface.setCamera(null);
		FieldInterface.getInstance().toNextTouch();
	}
	
	public void UseSkillPoint()
	{
		// Spends skill_cost from the storm stock. Whether the stock is enough is checked
		// separately by IsUseSkill.
		SystemBase<StormGaugeController>.Instance.UseStock(skill_setting.skill_cost, false);
	}
	
	/// <summary>
	/// Determines whether this instance is use skill
	/// </summary>
	/// <returns></returns>
	public bool IsUseSkill()
	{
		bool result = true;
		// A missing setting or an empty skill name means there is no skill.
		if(m_skill_setting == null || string.IsNullOrEmpty(m_skill_setting.skill_name))
		{
			result = false;
		}
		else if(SystemBase<StormGaugeController>.Instance.StormGaugeStock < skill_setting.skill_cost)
		{
			result = false;
		}
		return result;
	}
	
	/// <summary>
	/// このキャラクターが持つすべての武器を収集して、最上階層のみ有効します
	/// </summary>
	public void initWeapon()
	{
		// GetComponentsInChildren returns the node itself and all descendants, but only active
		// ones, which is why this must run while the weapons are active.
		Transform weaponNode = this.transform.Find(weapon_nodename);
		bool isFirstSkip = false;
		
		m_weapon_collection.Clear();
		
		if (weaponNode != null) {
			foreach (Transform c in weaponNode.transform.GetComponentsInChildren<Transform>()) {
				// The parent test keeps only direct children of the weapon node.
				if (c.parent == weaponNode) {
					m_weapon_collection.Add (c.gameObject);
					// The first collected child keeps its current state, and every later one is
					// deactivated.
					if (isFirstSkip) {
						c.gameObject.SetActive (false);
					} else {
						isFirstSkip = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Call from animation event.
	/// 
	/// </summary>
	/// <param name="name">on '1' object to ON / '0' object to disable.</param>
	/// NOTE: weapon_collection 内のオブジェクトがActive状態でないと認識しないので、
	/// Awakeで初期化する
	/// <returns></returns>
	public UnityEngine.GameObject setWeapon(string name)
	{
		// first , set all objects not Active
		
		GameObject result = null;
		
		// An empty name returns null and leaves every weapon as it is.
		if(string.IsNullOrEmpty(name))
			return result;
		
		// Every weapon whose name matches is activated, and all others are deactivated. The last
		// match is returned, and if nothing matches all weapons end up hidden and null is
		// returned.
		foreach(GameObject weapon in m_weapon_collection)
		{
			if(weapon.name == name)
			{
				weapon.SetActive(true);
				result = weapon;
				continue;
			}
			
			weapon.SetActive(false);
		}
		
		return result;
	}
	
	/// <summary>
	/// Sets the weapon default.
	/// </summary>
	public void SetWeaponDefault()
	{
		Debug.Log("SetWeaponDefault : {0} @ {1}", this, character_setting.weapon_default);
		// The default, guts and attack variants differ only in which character_setting name they
		// pass to setWeapon.
		setWeapon(character_setting.weapon_default);
	}
	
	/// <summary>
	/// Sets the weapon guts.
	/// </summary>
	public void SetWeaponGuts()
	{
		Debug.Log("SetWeaponGuts : {0} @ {1}", this, character_setting.weapon_guts);
		setWeapon(character_setting.weapon_guts);
	}
	
	/// <summary>
	/// Sets the weapon attack.
	/// </summary>
	public void SetWeaponAttack()
	{
		Debug.Log("SetWeaponAttack : {0} @ {1}", this, character_setting.weapon_attack);
		setWeapon(character_setting.weapon_attack);
	}

#endregion

#region Enemy Functions
	
	public void SetEnemySkillEvent(string attack_name)
	{
		// if no has attack-data
		if(string.IsNullOrEmpty(attack_name) || attack_name.Equals(BattleDefine.ENEMY_SKILL_TYPE.SKILL.ToString()) || attack_name.Equals(BattleDefine.ENEMY_SKILL_TYPE.SPECIAL.ToString()))
			return;
		
		attachMotionEvent(base.gameObject, MST_ATTACK_SETTING[attack_name], false);
	}
	
	public AttackSetting GetEnemySkillSetting(string index)
	{
		return MST_ATTACK_SETTING[index];
	}
	
	/// <summary>
	/// Sets the enemy skill setting.
	/// </summary>
	/// <param name="attack_setting">Attack setting.</param>
	public void SetEnemySkillSetting(AttackSetting attack_setting)
	{
		// A setting with a motion replaces the current one outright. Otherwise it acts as a set of
		// overrides on the existing m_attack_setting.
		if(!string.IsNullOrEmpty(attack_setting.motion))
		{
			m_attack_setting = attack_setting;
			return;
		}
		
		if(!string.IsNullOrEmpty(attack_setting.abnormal))
			m_attack_setting.abnormal = attack_setting.abnormal;
		
		if(!string.IsNullOrEmpty(attack_setting.range_object))
			m_attack_setting.range_object = attack_setting.range_object;
		
		// A size equal to Vector3.one counts as "not set" and keeps the current range_size.
		if(!attack_setting.getRangeSize.Equals(Vector3.one))
			m_attack_setting.range_size = attack_setting.range_size;
	}

	/// <summary>
	/// Executes the enemy skill.
	/// </summary>
	public void EnemySkillExecute()
	{
		// Marks the enemy skill and applies any abnormal status. The storm flag is set when the
		// setting's index contains the STORM type name as a substring. The motion then plays, and
		// m_attack_end is cleared.
		m_is_enemy_skill = true;
		
		if(!string.IsNullOrEmpty(m_attack_setting.abnormal))
			mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_attack_setting.abnormal);
		
		if(m_attack_setting.index.Contains(BattleDefine.ENEMY_SKILL_TYPE.STORM.ToString()))
			m_is_storm = true;
		
		AnimationPlay(GetClip(m_attack_setting.motion));
		m_attack_end = false;
	}
	
	public void PreExecEnemySpecial()
	{
		// 範囲コライダー変数に入る
		SystemBase<ColliderController>.Instance.CallCollider(m_skill_setting.range_object);
		
		// 範囲オブジェクトが読み込まれていなければ、Nullで読み込む
		if (SkillRangeCollider == null) 
		{
			// Uses the same lazy collider creation as PreUseSkill, without the player-side UI.
			this.UseSkillRangeObject();
		}
	}
	
	/// <summary>
	/// Call enemy's skill when is in location area.
	/// </summary>
	public void ExecEnemySpecial()
	{
		// ポーズを機能させないようにする
		APEvent_QuestMainMenu.Event_Character_SetPuase(false);
		// m_is_skill also makes UpdateEnemyMove return early until the skill is finished.
		m_is_skill = true;
		StartCoroutine(CallEnemySkill());
	}
	
	/// <summary>
	/// エネミーがスキルを発動させるときのコルーチン
	/// 
	/// なお、特殊動作
	/// 
	/// ・カメラ制御
	/// ・プレイヤの背景
	/// ・プレイヤの表示
	/// </summary>
	private IEnumerator CallEnemySkill()
	{
		// 一旦位置とターゲット方向の取得
		InputPositionOfSkill(m_target_object.transform.position, true);
		
		// フレームを終えるのを待つ
		yield return true;

		// スキル発動可能な位置にターゲットがいるかどうか
		if(GetRangeOfTarget())
		{
			// 敵の火柱を解除しとく、このままだとプレイヤーにかぶるからね
			SystemBase<BattleObjectController>.Instance.OffEnemySkillEffect();
			
			// RangeMarkerを表示する
			this.SkillRangeCollider.renderer.enabled = true;

			// After the short pause with the marker shown, the staged sequence runs as its own
			// coroutine.
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(EnemySuperAttackCorutine());
		}
		else
		{
			// ポーズを機能させるようにする
			m_is_skill = false;
			// Out of range: this rolls back the attack flag, field input and pause that
			// UseEnemySkill and ExecEnemySpecial switched off, so normal AI resumes.
			m_is_attack = false;
			LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = true;
			APEvent_QuestMainMenu.Event_Character_SetPuase(true);
		}
	}
	
	/// <summary>
	/// エネミー演出スキルのコルーチン
	/// </summary>
	private IEnumerator EnemySuperAttackCorutine()
	{
		Debug.Log("Called Skill To CallEnemySpecial");
		
		// BattleOberserver : ChangeEventViewPurpose
		SystemBase<BattleObjectController>.Instance.PreCallSkillSpace(m_skill_setting.skill_type);
		
		// フィールド操作を無効に
		LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
		
		// if set now-skill
		if(SystemBase<BattleObjectController>.Instance == null || m_skill_setting == null || string.IsNullOrEmpty(m_skill_setting.skill_name) ||
			ObjectPlayer.IsMatchType(this.gameObject))
			yield break;
		
		// 各フィールド演出をオフ
		APEvent_QuestMainMenu.Event_Change_Active(false);
		
		// ターゲットをスキル演出範囲に移動して、向きを合わせておく
		foreach(GameObject skillTarget in m_skill_targets)
		{
			// Only targets with weapon type NONE are turned toward the caster and forced idle.
			var skillTargetCore = ObjectCharacterTemp.GetTemp<CharacterCore>(skillTarget);
			
			// 角度合わせ
			if(skillTargetCore.mWeaponAtkType.Equals(eWeaponAtkType.NONE))
			{
				// 角度合わせ
				skillTarget.transform.LookAt(m_Transform);
				
				// アニメーション（待機）
				skillTargetCore.PlayIdleForcing();
			}
		}
		
		// BattleObjserver : call skill prepend, animation-event is move target to skill-range.
		// evt_keep_active, evt_call_notic_skill_vertical, evt_set_player_skill_range_posture_and_motion
		SystemBase<BattleObjectController>.Instance.CallStartSkillSpace(m_skill_setting.skill_type);
		
		// キャラクター側でポーズを機能させないようにする（消し魔法中に沸いたエネミーがかぶるのを防ぐ、ポーズはスキルに入ったらおしまいです）
		m_isRunning = true;
		
		// skillrangemarkerのoff
		FieldInterface.ChangeSkillRangeMarkerActive(false, null, 1.0f);
		
		// RangeMarkerを非表示に
		this.m_SkillRangeCollider.renderer.enabled = false;
		
		// UnLockOn 状態にする
		SystemBase<BattleObjectController>.Instance.SetUnLockOn();
		
		// 所有者とターゲット 以外を非アクティブに
		ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(false, m_skill_targets, m_GameObject);
		
		// 各戦闘演出をオフ
		SystemBase<BattleObjectController>.Instance.OffBattlePanel();
		
		// スキルフィルター：白で
		BackGroundFrame.ScreenFilter screenFilter = BackGroundFrame.ScreenFilter.ScreenWhite;
		
		// The camera callback flips this captured flag, and the loop below yields each frame until
		// it is set.
		bool is_camera_end = false;
		System.Action camera_end_action = delegate() {
			is_camera_end = true;
		};
		
		// プレイヤーに立ち止まらせて、もう一度編隊を向く？
		AnimationPlay(motion_setting.idle);
		
		CameraEntity_TargetTelegram default_production = new CameraEntity_TargetTelegram();
		default_production.SetCallback(camera_end_action).Set(CameraEntity_Default.CameraOrder.skill_triggered_production_enemy.ToString(), this.gameObject);
		
		yield return true;
		
		// エフェクト
		ParticleController.View(this.gameObject, "eff_cm_0270_00", "EFT_once");
		
		// 終了待機
		while(!is_camera_end) { yield return true; }
		
		// フェードアウトさせる
		ACIFader screen = BackGroundFrame.getScreenFader(screenFilter);
		// The wait that follows uses the same fade time, so the next step starts once the fade is
		// done.
		screen.setStepTime(DevelopPlayerSettings.instance.battleOtherSetting.Skill_Production_Fade_Time);
		screen.toActionOfReset();
		
		yield return new WaitForSeconds(DevelopPlayerSettings.instance.battleOtherSetting.Skill_Production_Fade_Time);
		
		// フェードのフィルター用意
		ACIFader fade = BackGroundFrame.getScreenFader(screenFilter);
		// Unity's null check: the filter switch is applied only when a fader exists.
		if(fade)
			fade.toChange = true;
		
		//スキップボタンの追加 
		SkipButtonController.SetActive(true, delegate() {
			SkillSkip();
		});
		
		CameraEntity_TargetTelegram skill_production = new CameraEntity_TargetTelegram();
		skill_production.Set(CameraEntity_Default.CameraOrder.skill_ready.ToString(), this.gameObject);
		
		//  スキル発動ゲージ
		m_GaugeController.SetSkillSetting(m_skill_setting);
		
		// audio/battle-skill
		if (skill_setting.common_type >= 1) {
			// A common_type of 1 or more plays the on_skill voice, and lower values play
			// on_special_skill. Both play only when the character uses voice.
			if (character_setting.use_voice) {
				AudioClipsetting.play (AudioClipsetting.Call.on_skill, this, false, null);
			}
		} else {
			// 使用
			if (character_setting.use_voice) {
				AudioClipsetting.play (AudioClipsetting.Call.on_special_skill, this, false, null);
			}
		}
		
		if(!string.IsNullOrEmpty(m_skill_setting.abnormal))
		{
			mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_skill_setting.abnormal);
		}
		
		// スタート
		m_character_state_telegram.state = CharacterStateTelegram.State.Attack;
		
		// スムーズカメラ発動
		((CameraEntity_Default)CameraController.Get()).systemuse_SmoothCamera = true;
		((CameraEntity_Default)CameraController.Get()).setCameraTarget(this.gameObject);
		
		// カメラ演出スキル発動
		CameraEntity_TargetTelegram super_production = new CameraEntity_TargetTelegram();
		super_production.Set(this, m_skill_setting.getSuperAttackCamera(false));
		
		//  使用スキルの武器のON
		this.setWeapon(character_setting.weapon_skill);
		
		// スキル発動エフェクトを消しておく
		SystemBase<BattleObjectController>.Instance.OffPlayerSkillEffect();
		
		// 現在の姿勢を保存しておく
		Vector3 angles = m_target_object.transform.localEulerAngles;
		
		// The target's angles are saved before it turns to face the caster. Targets whose weapon
		// type is not NONE get those angles back after the caster is placed.
		m_target_object.transform.LookAt(m_Transform);
		
		// When IsFromTheir is true, the caster only turns. Otherwise its position is saved and it
		// is set motion_distance along the target's forward, which now points at the caster. For
		// example, a motion_distance of 2 puts it 2 units in front of the target.
		if(IsFromTheir)
		{
			// 自分目線
			m_Transform.LookAt(m_target_object.transform);
		}
		else
		{
			// 距離は都合が良すぎたりして、かなりちゃちくなる
			before_skill_position = m_Transform.position;
			m_Transform.position = m_target_object.transform.position + m_target_object.transform.forward * m_skill_setting.motion_distance;
			m_Transform.LookAt(m_target_object.transform);
		}
		
		// target-is-enemy-not-reset-angle.
		if(m_target_object != null && !ObjectCharacterTemp.GetTemp<CharacterCore>(m_target_object).mWeaponAtkType.Equals (CharacterCore.eWeaponAtkType.NONE)) 
			m_target_object.transform.localEulerAngles = angles; 
		
		// 使用スキルのモーション発動
		AnimationPlay(GetClip(m_skill_setting.motion));
	}
	
	/// <summary>
	/// Waits each frame until the skill motion is no longer playing, then undoes the staging in
	/// order. It restores the abnormal state, position, idle motion, default weapon, time scale,
	/// camera, background, visibility and UI. Damage is applied 0.25 seconds later, and one second
	/// after that the timers and flags are reset.
	/// </summary>
	private IEnumerator FinalEnemySkillCoroutine()
	{
		// スキルのモーションが終わるまで
		while(true)
		{
			if(!AnimationCaller.CheckPlaying(this.gameObject, GetClip(m_skill_setting.motion)))
				break;
			
			yield return true;
		}
		
		// 食らった敵の quest battle info は設定データと異なる設定になる可能性があるので、ここで状態異常を設定しておく...
		// enemy の初期状態を設定しておく
		if(string.IsNullOrEmpty(m_character_setting.Abnormal))
		{
			// An empty default abnormal setting is applied as "NONE".
			mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, "NONE");
		}
		else
		{
			mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_character_setting.Abnormal);
		}
		
		// もしターゲットがプレイヤーなら
		if(!IsFromTheir)
		{
			// 元の位置に戻す
			m_Transform.position = before_skill_position;
			before_skill_position = Vector3.up;
		}
		
		AnimationPlay(m_motion_setting.idle);
		
		this.setWeapon(character_setting.weapon_default);
		
		// The time scale comes back from the quest menu's stored value.
		Time.timeScale = LocationEntityBase<QuestMainMenu>.getInstance().timeScale; 
		
		// 各カメラ演出終了
		FieldInterface.setCamera(null);
		
		// One frame passes between resetting the camera and ending the skill space.
		yield return true;
		
		// BattleObserver : OffBackGround, SetViewEventPurpose
		SystemBase<BattleObjectController>.Instance.CallEndSkillSpace(m_skill_setting.skill_type);
		
		// 解除する
		SystemBase<BattleObjectController>.Instance.OffSuperAttackBackGround();
		
		// アクティブ状態を戻す
		ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(true, m_skill_targets, m_GameObject);
		
		// 表示
		SystemBase<BattleObjectController>.Instance.OnBattlePanel();
		
		// スキップボタンの削除
		SkipButtonController.SetActive(false, null);
		
		// RangeMarkerを表示する
		this.m_SkillRangeCollider.renderer.enabled = true;
		
		// ターゲットを待機モーションのみに戻す 
		foreach(GameObject TargetObject in m_skill_targets)
		{
			CharacterCore TargetChar = ObjectCharacterTemp.GetTemp<CharacterCore>(TargetObject);
			// great hit
			TargetChar.PlayIdleForcing();
		}
		
		// スキルのアプライがピンク色
		yield return new WaitForSeconds(0.25f);
		
		// damage timming
		DamageTimming();
		
		yield return new WaitForSeconds(1f);
		
		// RangeMarkerを非表示に
		this.m_SkillRangeCollider.renderer.enabled = false;
		
		// 通常演出用タイマーのリフレッシュ
		ObjectCharacterTemp.GetTemp<EnemyTimeInfo>(this.gameObject).ChargeTimeInit();
		// Both enemy timers restart, so the next attack or charge waits a full cycle after the
		// skill.
		ObjectCharacterTemp.GetTemp<EnemyTimeInfo>(this.gameObject).AttackTimeInit();
		
		// スキル演出終了
		m_is_skill = false;
		
		// Clearing m_is_skill here and ending the attack lets UpdateEnemyMove run again.
		SetAttackEnd();
		
		SystemBase<SkillDialogController>.Instance.use_skill = false;
		
		// オートターンのブロックを解除
		LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;
		
		FieldInterface.getInstance().toNextTouch();
		
		SystemBase<StormGaugeController>.Instance.ChangeStormObjEnabled(true);
		
		APEvent_QuestMainMenu.Event_Character_SetPuase(true);
		
		// 各アクション演出を再開
		APEvent_QuestMainMenu.Event_Change_Active(true);

		// ブーストスキルなのかを確認して、初期更新されているはずの状態なので、更新
		if(!string.IsNullOrEmpty(m_skill_setting.comboskill))
		{
			// A combo skill runs before ClearTarget, while the skill targets are still set.
			ExecComboSkill();
		}
		
		// ターゲットを消去
		ClearTarget();
	}
#endregion

#region EnemyAIUpdate

	/// <summary>
	/// Fetched anew through GetTemp on every access, not cached.
	/// </summary>
	private EnemyTimeInfo m_enemy_time_info
	{
		get
		{
			return ObjectCharacterTemp.GetTemp<EnemyTimeInfo>(this.gameObject);
		}
	}
	
	private void UpdateEnemyMove()
	{
		// Any active attack, skill, storm, damage or death state freezes enemy movement for this
		// frame.
		if(m_is_attack || m_is_skill || m_is_storm || m_isDamage || m_isDead)
			return;
		
		if(this.mWeaponAtkType.Equals(eWeaponAtkType.NONE))
		{
			UpdateNonWeaponEnemy();
		}
		else
		{
			UpdateWeaponEnemy();
		}
	}
	
	private void UpdateWeaponEnemy()
	{
		// Weapon-type enemies only attack on their timer and never home or use skills here.
		if(m_attack_setting == null)
			return;
		
		// 攻撃のタイミングになったら
		if(m_enemy_time_info.time_info.enabled_attack)
			AttackExecute();
	}
	
	private void UpdateNonWeaponEnemy()
	{
		// 攻撃のタイミングになったら
		if(m_enemy_time_info.time_info.enabled_attack)
		{
			// When attacking is allowed and charge is ready, a skill is tried first. If it reports
			// false, control falls through to homing.
			if(m_enemy_time_info.time_info.enabled_charge)
			{
				if(UseEnemySkill())
					return;
			}
			else
			{
				// Without charge, the enemy attacks if a character is in judge range and otherwise
				// homes.
				if(CheckCharacterOnJudgeRange()) {
					AttackExecute();
					return;
				}
			}
			
			// ホーミング動作
			PlayerHomingMove();
		}
		else
		{
			// While attacks are not ready, the enemy only faces its current homing target and
			// idles.
			if(this.HomingTarget != null)
				m_Transform.LookAt(this.HomingTarget.transform);
			
			m_anim_clip = m_motion_setting.idle;
		}
	}

	private bool UseEnemySkill()
	{
		bool result = false;
		
		// ここで攻撃パターンでやるが、基準点に留まるための処理のみ実装
		var useskill = ObjectCharacterTemp.GetTemp<EnemySkillSetup>(this.gameObject).SetSkill();
		
		// SetSkill's result selects the path: SKILL runs at once, SPECIAL is a multi-frame
		// approach, and anything else is a normal attack when a character is in judge range.
		if(useskill.Equals (BattleDefine.ENEMY_SKILL_TYPE.SKILL.ToString()))
		{
			ExecEnemySkill();
			result = true;
		}
		else if(useskill.Equals(BattleDefine.ENEMY_SKILL_TYPE.SPECIAL.ToString()))
		{
			// A wait time of zero or less marks the first frame of a special. It shows the fire
			// effect, drops the homing target and posts the "E_CHG" message. The following false
			// return lets PlayerHomingMove choose a new target.
			if(special_wait_time <= 0f)
			{
				// 敵が、火柱立てはじめる
				SystemBase<BattleObjectController>.Instance.OnEnemySkillEffect(m_GameObject);
				
				mHomingTarget = null;
				is_move_start = true;
				SystemBase<BattleNavigationController>.Instance.AddMessage("E_CHG", this.gameObject);
			}
			special_wait_time += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			
			if(this.mHomingTarget == null)
				return false;
			
			var dis = Vector3.Distance(m_Transform.position, mHomingTarget.transform.position);
			
			bool isRange = false;
			// The range is shrunk by the capsule radius. For example, a range of 5 with a radius
			// of 0.5 needs the target within 4.5.
			if(dis <= m_skill_setting.range_distance - model_setting.capsule_radius)
			{
				isRange = true;
			}
			
			//発生の瞬間だったら
			if(is_move_start)
			{
				// While approaching, getting within the configured special target distance stops
				// the approach, sets idle and returns true so that no homing move happens this
				// frame.
				if(dis <= DevelopPlayerSettings.instance.battleOtherSetting.Enemy_Special_Skill_Target_Distance)
				{
					is_move_start = false;
					// エネミーの変態ホーミング対応をしていたらせっかくのフラグが同じフレームのUpdateでFalseなるので
					m_anim_clip = m_motion_setting.idle;
					//Special skillを実行しちゃいましょう結局Executeのほうでぷちフリーズしてるけど
					result = true;
				}
			}else if(!isRange)
			{
				//移動中だったら
				is_move_start = true;
			}
            else
            {
                result = true;
            }
			
			// ターゲットがホーミング範囲に入っている間...
			if(isRange && mHomingTarget != null && special_wait_time > DevelopPlayerSettings.instance.battleOtherSetting.Enemy_Special_Skill_Wait_Time)
			{
				// set-target
				this.m_target_object = mHomingTarget;
				// This is reached once the target is in range and the accumulated wait exceeds the
				// configured time. m_is_attack here and m_is_skill in ExecEnemySpecial block
				// UpdateEnemyMove until the skill ends, and zeroing the wait makes the next
				// SPECIAL start again from the warm-up branch.
				m_is_attack = true;
				
				LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
				
				// 設定スキルの発動
				ExecEnemySpecial();
				
				special_wait_time = 0f;
				result = true;
			}
		}
		else
		{
			if(CheckCharacterOnJudgeRange())
			{
				m_is_attack = true;
				
				EnemySkillExecute();
				
				result = true;
			}
		}
		
		return result;
	}
	
	private void PlayerHomingMove()
	{
		var gaugeCtr = m_GaugeController;
		// An enemy whose own gauge is dead does not move.
		if(!gaugeCtr.isAlive())
			return;
		
		if(this.mHomingTarget != null)
		{
			// 死亡したら
			CharacterCore c = ObjectCharacterTemp.GetTemp<CharacterCore>(this.mHomingTarget);
			// A homing target that has died or been deactivated is dropped, so a new one is
			// searched below.
			if(!c.GaugeController.isAlive())
			{
				mHomingTarget = null;
			}
			
			// 非アクティブになったら
			if(!c.gameObject.activeSelf)
			{
				mHomingTarget = null;
			}
		}
		
		if(this.mHomingTarget == null)
		{
			// Players inside search_radius are keyed by distance, so the nearest players come
			// first.
			SortedList<float, GameObject> result = new SortedList<float, GameObject>();
			
			//ほんとはここで発見範囲以内にプレイヤーがいるか判定とってからリストに加えるべきなんやけど。。
			//途中でプレイヤーが発見範囲以内に入ってきたらこの処理とうらんおもうわ	
			foreach(GameObject target in ObjectPlayer.GetCharacters())
			{
				float distance = Vector3.Distance(m_Transform.position,target.transform.position);
				if(distance < m_character_setting.search_radius)
				{
					// Equal distances are nudged by 0.001 until they are unique. For example, two
					// players at 3.0 become 3.0 and 3.001, which avoids the SortedList's duplicate
					// key error.
					if(result.ContainsKey(distance))
					{
						for(int i = 1; result.ContainsKey(distance) == true; i++)
							distance += 0.001f;
					}
					
					result.Add(distance, target);
				}
			}
			{
				List<CharacterCore> NearPlayer = new List<CharacterCore>();
				foreach(UnityEngine.GameObject near_player in result.Values)
				{
					NearPlayer.Add(ObjectCharacterTemp.GetTemp<CharacterCore>(near_player));
				}
				
				// The homing type chooses which selector picks from the nearby players. An unknown
				// type leaves the target unset.
				if(NearPlayer.Count > 0)
				{
					// 種に応じて探索をかける
					switch(mHomingType)
					{
						case eHomingType.NEAR:
						SetHomingTargetNearPlayer(NearPlayer);
						break;
						case eHomingType.WEAK_TYPE:
						SetHomingTargetWeakType(NearPlayer);
						break;
						case eHomingType.LOW_HP:
						SetHomingTargetLowHP(NearPlayer);
						break;
						default:
						break;
					}
				}
				
			}
		}
		
		if(this.mHomingTarget == null)
		{
			m_anim_clip = m_motion_setting.idle;
		}
		else
		{
			m_anim_clip = m_motion_setting.move;
			
			Vector3 HomingTargetPosition = mHomingTarget.transform.position;
			m_Transform.LookAt(HomingTargetPosition);
			
			// MoveTowards never passes the target. For example, a speed of 4 at a 0.02 s delta
			// moves 0.08 units this frame.
			float fRunSpeed = character_setting.move_speed;
			
			float fMoveSpeed = fRunSpeed * Time.deltaTime;
			
			transform.position = Vector3.MoveTowards(m_Transform.position,HomingTargetPosition,fMoveSpeed);
		}
		
	}
	
	private void SetHomingTargetNearPlayer(List<CharacterCore> NearPlayerList)
	{
		// The raycast looks only at the Field and Layer3D layers.
		int layermask = (1 << Define._layer_Field) | (1 << Define._layer_Layer3D);
		
		// The list is checked in order, nearest first when it comes from PlayerHomingMove. The
		// first player whose ray hits a collider tagged as players becomes the target.
		foreach(CharacterCore player in NearPlayerList)
		{
			Vector3 direction = (player.transform.position - this.transform.position).normalized;
			
			RaycastHit hit;
			if(Physics.Raycast(transform.position, direction, out hit, Mathf.Infinity, layermask)){
				if(hit.collider.gameObject.tag.Equals(Define._tag_players)){
					mHomingTarget = player.gameObject;
					break;//ターゲットが見つかったらループ終了
				}
			}
		}
	}
	
	private void SetHomingTargetWeakType(List<CharacterCore> NearPlayerList)
	{
		List<CharacterCore> colContainer = new List<CharacterCore>();
		foreach(CharacterCore player in NearPlayerList)
		{
			// Each unit type prefers one opposing type: SHORT goes for LONG, MIDDLE for SHORT,
			// LONG for MIDDLE, CURE for DEFENCE and DEFENCE for CURE. Other types add nothing.
			switch(this.UnitType)
			{
				case BattleDefine.UNIT_TYPE.SHORT:
					if(player.UnitType == BattleDefine.UNIT_TYPE.LONG)
					{
						colContainer.Add(player);
					}
					break;
					
				case BattleDefine.UNIT_TYPE.MIDDLE:
					if(player.UnitType == BattleDefine.UNIT_TYPE.SHORT)
					{
						colContainer.Add(player);
					}
					break;
					
				case BattleDefine.UNIT_TYPE.LONG:
					if(player.UnitType == BattleDefine.UNIT_TYPE.MIDDLE)
					{
						colContainer.Add(player);
					}
					break;
				case BattleDefine.UNIT_TYPE.CURE:
					if(player.UnitType == BattleDefine.UNIT_TYPE.DEFENCE)
					{
						colContainer.Add(player);
					}
					break;
				case BattleDefine.UNIT_TYPE.DEFENCE:
					if(player.UnitType == BattleDefine.UNIT_TYPE.CURE)
					{
						colContainer.Add(player);
					}
					break;
			}
		}
		
		//対応属性枠が見つからなかったら
		if(colContainer.Count > 0)
			SetHomingTargetNearPlayer(colContainer);
		
		//これだったら属性の有利不利関係なく近くの敵にむかっていこう
		else
			SetHomingTargetNearPlayer(NearPlayerList);
	}
	
	/// <summary>
	/// Among the players whose ray hits a players-tagged collider, the one with the lowest
	/// hitpoints is kept. The strict comparison keeps the earlier, nearer player on ties, so HP
	/// values of 120, 80 and 80 pick the second player.
	/// </summary>
	private void SetHomingTargetLowHP(List<CharacterCore> NearPlayerList)
	{
		int layermask = (1 << Define._layer_Field) | (1 << Define._layer_Layer3D);
		//やっぱ最初に取得したのだけプレイヤーとしといて飛んでいく手順から始めよう
		CharacterCore playerCache = null;
		
		foreach(CharacterCore player in NearPlayerList)
		{
			Vector3 direction = (player.transform.position - this.transform.position).normalized;
			
			RaycastHit hit;
			if(Physics.Raycast(transform.position, direction, out hit, Mathf.Infinity, layermask)){
				if(hit.collider.gameObject.tag.Equals(Define._tag_players)){
					
					//ターゲットまでを遮る障害物がないならば
					
					if(playerCache == null)
					{
						playerCache = player;
					}
					else
					{
						if(playerCache.GaugeController.getHitpointIns().Value > player.GaugeController.getHitpointIns().Value)
						{
							playerCache = player;
						}
					}
				}
			}
			
		}
		
		
		if(playerCache != null)
		{
			mHomingTarget = playerCache.gameObject;
		}
		
	}
#endregion
	
#region EnemyCommon
	
	/// <summary>
	/// キャラクターが一番最初に動くときだけ発動させたいので思い切って機能分岐してしまう
	/// 仕様上、ここでの必殺技発動はカメラ演出でしかできません
	/// </summary>
	public void FirstCallEnemySkill()
	{
		// Only non-player characters whose combo skill is of type STATUS_UP start the first-skill
		// wait.
		if(ObjectPlayer.IsMatchType(this.gameObject))
			return;
		
		//残念！これは属性上昇スキルだからカメラ演出なしよん
		if(!mComboSkill.Type.Equals(ComboSkillDefine.eType.STATUS_UP))
		{
			return;
		}
		
		StartCoroutine(FirstSkillCorutine());
	}
	
	private IEnumerator FirstSkillCorutine()
	{
		// Polls once per frame until all three conditions hold, then fires the enemy skill exactly
		// once.
		while(true)
		{
			// The first skill waits until the character runs, the characters may act and the battle
			// has started, and it is then fired.
			if(m_isRunning && APEvent_QuestMainMenu.Is_Character_Acting && LocationEntityBase<QuestMainMenu>.getInstance().isBattle)
				break;
			
			yield return true;
		}
		
		ExecEnemySkill();
	}
	
	/// <summary>
	/// Ignore enemy pause. call this.
	/// </summary>
	public void ExecEnemySkill()
	{
		StartCoroutine(ComboEnemySkillCoroutine());
	}
#endregion
#endregion
}
