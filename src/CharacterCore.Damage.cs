/*
 * Works out and applies the damage this character takes, then plays its knockback and death
 * handling. A hit enters through OnDamage, OnSkillDamage, OnImpactDamage, OnDirectDamage or a
 * gimmick method, and each starts a coroutine. That coroutine computes the damage and writes it
 * into the GaugeController. It then hands off to DamageMoveSet or to death. DamageMoveSet picks a
 * spin knockback for players or an impact reaction for enemies, and both of those end in death.
 * death sends players and enemies down separate paths. The m_isDead, m_isDamage, m_isDamageMove
 * and isDeathChecking flags are shared across these coroutines and keep them from running twice or
 * overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using attack = CharacterCore_AttackDefine;
using motion = CharacterCore_MotionDefine;
using turn = CharacterCore_TurnDefine;
using move = CharacterCore_MoveDefine;
using mathstatus = MathStatus;
using Multinexusplayer_City;

/// <summary>
/// キャラクターにアタッチする中核です。
/// </summary>
public partial class CharacterCore : MonoBehaviour
{
	/// <summary>
	/// 同じタイプのコンボをクリアする
	/// </summary>
	/// <param name="ComboSkill">コンボスキル</param>
	private void ClearComboSkillSameType(COMBOSKILL ComboSkill)
	{
		// Ends every running combo of the same type first. A STATUS_UP combo also ends the
		// single-stat combos matching each stat it lists, so boosts never stack. For example, a
		// list holding ATK and SPEED ends ATK_UP, ATK_UP_SLOWLY_DMG and SPEED_UP.
		ForceEndComboSkillType(ComboSkill.Type);
		if (ComboSkill.Type == ComboSkillDefine.eType.STATUS_UP)
		{
			foreach (ComboSkillDefine.eStatusUpType StatusUpType in ComboSkill.StatusUpList)
			{
				switch (StatusUpType)
				{
				case ComboSkillDefine.eStatusUpType.ATK:
					ForceEndComboSkillType(ComboSkillDefine.eType.ATK_UP);
					ForceEndComboSkillType(ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG);
					break;
				case ComboSkillDefine.eStatusUpType.DEF:
					ForceEndComboSkillType(ComboSkillDefine.eType.DEF_UP);
					break;
				case ComboSkillDefine.eStatusUpType.SPEED:
					ForceEndComboSkillType(ComboSkillDefine.eType.SPEED_UP);
					break;
				case ComboSkillDefine.eStatusUpType.ATK_RANGE:
					ForceEndComboSkillType(ComboSkillDefine.eType.ATK_RANGE_UP);
					break;
				case ComboSkillDefine.eStatusUpType.ATK_COOLTIME:
					ForceEndComboSkillType(ComboSkillDefine.eType.ATK_COOLTIME_UP);
					break;
				}
			}
		}
		else if (ComboSkill.Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG)
		{
			// ATK_UP_SLOWLY_DMG also raises attack, so it replaces any plain ATK_UP combo.
			ForceEndComboSkillType(ComboSkillDefine.eType.ATK_UP);
		}
	}

	/// <summary>
	/// 竜巻スキルの上げるステータスタイプに対応した状態異常が存在するかチェック
	/// </summary>
	/// <param name="Type">コンボタイプ</param>
	/// <returns>存在したらtrue</returns>
	private bool CheckPairAbnormalStatus(ComboSkillDefine.eType Type)
	{
		// Returns true as soon as any self status pairs with the combo type: CURSE pairs with both
		// attack-up types and PARALYSIS pairs with SPEED_UP. Other combo types, or an empty status
		// list, give false.
		for (int i = 0; i < mSelfAbnormalStatus.Count; i++)
		{
			SELF_ABNORMAL_STATUS SelfAbnormalStatus = mSelfAbnormalStatus[i];
			if ((Type == ComboSkillDefine.eType.ATK_UP) && (SelfAbnormalStatus.Type == AbnormalStatusDefine.eType.CURSE))
			{
				return true;
			}
			else if ((Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG) && (SelfAbnormalStatus.Type == AbnormalStatusDefine.eType.CURSE))
			{
				return true;
			}
			else if ((Type == ComboSkillDefine.eType.SPEED_UP) && (SelfAbnormalStatus.Type == AbnormalStatusDefine.eType.PARALYSIS))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only while DamageMoveByAttacker runs the spin knockback.
	/// </summary>
	public bool IsDamageMove
	{
		get { return this.m_isDamageMove; }
	}

	/// <summary>
	/// True while either knockback coroutine, DamageMoveByAttacker or DamageMoveByImpact, is
	/// running.
	/// </summary>
	public bool IsDamage
	{
		get { return this.m_isDamage; }
	}

	/// <summary>
	/// Dead characters ignore hits, so no damage coroutine starts.
	/// </summary>
	public void OnDamage(GameObject attacker, float push_power)
	{
		if (m_isDead)
		{
			return;
		}
		StartCoroutine(Damage(attacker, push_power));
	}

	public void OnSkillDamage(GameObject attacker, float push_power, bool on_motion = false)
	{
		if (m_isDead)
		{
			return;
		}
		StartCoroutine(Damage(attacker, push_power, on_motion));
	}

	/// <summary>
	/// Checks m_isDead again because the character can die between the call and the coroutine's
	/// first step.
	/// </summary>
	private IEnumerator Damage(GameObject attacker, float push_power, bool on_motion = false)
	{
		if (m_isDead)
		{
			yield break;
		}

		// The attacker's current element supplies the critical rate, the storm flag and the hit
		// effects used below.
		UriElement	element	= ObjectCharacterTemp.GetTemp<GaugeController>(attacker).element;

		if ( ! this.m_isDead )
		{
			int		dam			= mathstatus.getDamage( attacker, this.gameObject ) ;
			dam = mathstatus.getSkillAddDamage(attacker, this.gameObject, dam);
			// Scales by the unit type compatibility rate and subtracts the limit before rounding
			// up. For example, a base of 100 at a rate of 1.5 gives ceil(150 minus the limit).
			dam = Mathf.CeilToInt(dam * mathstatus.GetUnitTypeCompatibleRate(attacker, this.gameObject) - BattleDefine._damage_ceil_under_limit);
			bool	is_crit		= mathstatus.JudgmentCritical( element.st_critical.Param ) ;
			bool	is_add_attr	= mathstatus.JudgeOnFavoredTarget( attacker, this.gameObject ) ;
			bool	is_storm	= element.is_storm;	// ストーム攻撃かチェック

			if ( is_crit ) {
				// The critical multiplier runs after compatibility, so it works on the already
				// scaled value.
				dam		= mathstatus.CalcCriticalDamage( dam ) ;
			}

			// The debug setting replaces the computed damage but still passes through the armor,
			// no-damage and invincibility checks below.
			if (DevelopPlayerSettings.instance.debugBattleSetting.Debug_Damage_Control && DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage > 0)
			{
				dam = DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage;
			}

			CharacterCore AttackerCore = ObjectCharacterTemp.GetTemp<CharacterCore>(attacker);

			ENEMY_PARAM SuperArmor = GetEnemySkillPattern(eEnemySkillPatternType.SUPER_ARMOR);

			// Super armor only reduces hits that are not skill attacks. The amount comes from the
			// pattern's value handling applied to the current damage.
			if ((SuperArmor != null) && !AttackerCore.GaugeController.element.is_skill)
			{
				dam -= Mathf.RoundToInt(BattleDefine.CalcAddParam(this, SuperArmor.ValueHandling, dam, SuperArmor.Value01));
			}

			dam += AttackerCore.CheckFixBatteryDmgUpAbility(mIsNotCharPush, dam);

			if ((ObjectPlayer.IsMatchType( attacker ) && APEvent_Lobby_DungeonRaidTop.isRaidBattle() && APEvent_Lobby_DungeonRaidTop.getRaidUseStamina() == 3) )
			{
				dam *= LocationEntityBase<Quest>.getInstance().questtelegram.QuestStartResultData.raidStatus.fullAttackRate;
			}

			// A no-damage combo blocks only non-skill hits. It also tells the gauge to show its
			// no-damage feedback.
			if (IsComboSkillNoDamage() && !AttackerCore.GaugeController.element.is_skill)
			{
				dam = 0;
				m_GaugeController.NoDamage();
			}

			if (IsInvincible())
			{
				// 無敵状態中はダメージ計算を置き換える
				dam = 0;
			}

			// Everything in this block, including effects, abilities, reflection and homing, runs
			// only when some damage is left after the checks above.
			if ( dam > 0 )
			{
				m_GaugeController.AddDamage( dam, false, false, is_crit, is_add_attr, is_storm ) ;

				ViewDamageEffect(is_crit, element);

				ViewEffect(attacker, element);

				if (APEvent_Lobby_DungeonRaidTop.isRaidBattle() && IsBoss)
				{
					// In raid battles, damage done to the boss is also added to the quest's boss
					// damage total.
					LocationEntityBase<Quest>.getInstance().questtelegram.boss_damage.Param += dam;
				}

				AddAbnormalStatus(AttackerCore.mAddAbnormalStatus);

				AttackerCore.CheckAddAbnormalAbility(this);

				AttackerCore.CheckDrainAttackAbility(dam);

				AttackerCore.CheckSPGaugeHitCountUpAbility();

				ENEMY_PARAM DmgReflect = GetEnemySkillPattern(eEnemySkillPatternType.DMG_REFLECT);

				// Reflected damage is computed from the damage this character just took and is
				// applied straight to the attacker's gauge. A death check then starts for the
				// attacker on this component.
				if (DmgReflect != null)
				{
					ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, AttackerCore.name);

					int Damage = Mathf.RoundToInt(BattleDefine.CalcAddParam(this, DmgReflect.ValueHandling, dam, DmgReflect.Value01));

					AttackerCore.GaugeController.AddDamage(Damage, false, false, false, false, false);

					ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, AttackerCore.name);

					var callback = new System.Action(() => { });

					StartCoroutine(AttackerCore.death(null, callback));

					ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, AttackerCore.name);
				}

				// An enemy hit by a player locks onto that player, but only when it has no homing
				// target yet.
				if (ObjectEnemy.IsMatchType(gameObject) && ObjectPlayer.IsMatchType(attacker) && HomingTarget == null)
				{
					HomingTarget = attacker;
				}
			}

			// アビリティの前に持続ダメージ処理
			dam = AttackerCore.GetComboSkillAddDamage();
			// Combo damage over time is read from the attacker and applied even when the main hit
			// was reduced to zero. Invincibility is the only thing that cancels it.
			if (dam > 0 && !IsInvincible())
			{
				m_GaugeController.AddDamage(dam, false, true, false, false, false);//持続ダメージはスキル攻撃
				AttackerCore.CheckDrainAttackAbility(dam);
			}

			// A player's skill hit reports that the super attack has finished.
			if (AttackerCore.GaugeController.element.is_skill && ObjectPlayer.IsMatchType( attacker ))
			{
				isFinishSuperAttack();
			}
		}

		// Knockback and the death check run after every hit that reaches this point, even one
		// whose damage was zero.
		DamageMoveSet( attacker, push_power	) ;

		yield break ;
	}

	/// <summary>
	/// Plays every hit effect the attacker's element defines, between the attacker and this object.
	/// No effects play when the array is null or empty.
	/// </summary>
	private void ViewEffect( GameObject attacker, UriElement element )
	{
		// 被ヒット側のエフェクト表示 
		if( element.fx_hit_settings != null && element.fx_hit_settings.Length>0 ) {
			foreach( FxSettings fx_hit_setting in element.fx_hit_settings ) {/*被弾エフェクト（属性や色違いで細かく設定できる感じ）*/
				CallEffect( fx_hit_setting, attacker, this.gameObject ) ;
			}
		}
	}

	/// <summary>
	/// Picks one damage effect. A common skill uses the skill effect, or the skill critical effect
	/// on a crit, and also forces the landing motion. Otherwise a crit picks the critical effect,
	/// and anything else keeps the normal effect.
	/// </summary>
	private void ViewDamageEffect( bool is_crit, UriElement element )
	{
		string fx_damage_name = m_model_effect_setting.fx_damage;/*配置通常ヒットエフェクト*/

		if ( element.is_skill && element.common_type == (int)EnumDefine.COMMON_TYPE.COMMON_SKILL ) {
			if ( is_crit ) {
				fx_damage_name = m_model_effect_setting.fx_sp_critical_damage; /*岩斬撃_クリティカル*/
			}
			else {
				fx_damage_name = m_model_effect_setting.fx_sp_damage; /*岩斬撃*/
			}
			AnimationPlayForcing( m_motion_setting.shattered_landing, false ) ;/*破壊可能オブジェクト用の着弾モーション*/
		}
		else if ( is_crit ) {
			fx_damage_name = m_model_effect_setting.fx_critical_damage;/*配置クリティカルエフェクト*/
		}
		// 被弾時のエフェクトを表示する
		ParticleController.View( gameObject, fx_damage_name, ParticleControllerGetter.damage_style_name );
	}

	/// <summary>
	/// Does the same as CommonSkillHitMotion but shows the hit effects first.
	/// </summary>
	private void SkillHitEffect( GameObject attacker, UriElement element, string hit_motion )
	{
		ViewEffect(attacker, element);

		// 武器使ってない時のみ向き補正とモーション再生
		if ( mWeaponAtkType.Equals(CharacterCore.eWeaponAtkType.NONE) ) {
			m_Transform.LookAt(attacker.transform) ;

			if ( ! string.IsNullOrEmpty( hit_motion ) ) {
				AnimationPlayMotionForcing( hit_motion, false ) ;
			}
		}
	}

	/// <summary>
	/// オブジェクトのダメージ吹き飛びモーション
	/// </summary>
	/// <param name="attacker">攻撃者</param>
	/// <param name="hit_motion">吹き飛びモーション名</param>
	private void CommonSkillHitMotion(GameObject attacker, string hit_motion)
	{
		// 武器使ってない時のみ向き補正とモーション再生
		if ( mWeaponAtkType.Equals(CharacterCore.eWeaponAtkType.NONE) ) {
			m_Transform.LookAt(attacker.transform) ;

			if ( ! string.IsNullOrEmpty( hit_motion ) ) {
				AnimationPlayMotionForcing( hit_motion, false ) ;
			}
		}
	}

	public void OnImpactDamage(GameObject attacker)
	{
		if (m_isDead)
		{
			return;
		}
		StartCoroutine(ImpactDamage(attacker)) ;
	}

	/// <summary>
	/// Impact damage from being knocked into has no critical, compatibility or effect steps. Its
	/// super armor reduction applies whether or not the hit is a skill.
	/// </summary>
	private IEnumerator ImpactDamage(GameObject attacker)
	{
		ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, this.name);

		UriElement	element	= ObjectCharacterTemp.GetTemp<GaugeController>(attacker).element;

		// 引っ掛け攻撃エフェクト配置
		if ( element.st_offence.Param > 0 ) {
			string fx_damage_name = m_model_effect_setting.fx_damage;/*配置通常ヒットエフェクト*/
			ParticleController.View( gameObject, fx_damage_name, ParticleControllerGetter.damage_style_name ) ;
		}


		if (!m_isDead)
		{
			int     damage  = mathstatus.getImpactDamage(attacker, this.gameObject);

			if (DevelopPlayerSettings.instance.debugBattleSetting.Debug_Damage_Control && DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage > 0)
			{
				damage = DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage;
			}

			ENEMY_PARAM SuperArmor = GetEnemySkillPattern(eEnemySkillPatternType.SUPER_ARMOR);

			if (SuperArmor != null)
			{
				damage -= Mathf.RoundToInt(BattleDefine.CalcAddParam(this, SuperArmor.ValueHandling, damage, SuperArmor.Value01));
			}

			if (IsComboSkillNoDamage())
			{
				damage = 0;
				m_GaugeController.NoDamage();
			}

			if (IsInvincible())
			{
				// 無敵状態中はダメージ計算を置き換える
				damage = 0;
			}

			if (damage > 0)
			{
				m_GaugeController.AddDamage(damage, false, false, false, false, false);

				if (ObjectEnemy.IsMatchType(gameObject) && ObjectPlayer.IsMatchType(attacker) && HomingTarget == null)
				{
					HomingTarget = attacker;
				}
			}

			// Marks a dead action for this character but does not start a death check itself.
			ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, this.name);
		}
		ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, this.name);
		yield break;
	}

	/// <summary>
	/// Unity cannot start coroutines on an inactive GameObject, so inactive characters skip the
	/// whole reaction, including the attacker record.
	/// </summary>
	private void DamageMoveSet(GameObject attacker, float push_power)
	{
		if (gameObject.activeSelf == false)
		{
			return;
		}
		
		m_GaugeController.SetAttacker(attacker);

		if (ObjectPlayer.IsMatchType(gameObject))
		{
			// A player hit with less than the spin push power, or hit while invincible, gets no
			// spin. It only goes through the death check.
			if (push_power < mathstatus.GetSpinPushPower() || IsInvincible())
			{
				StartCoroutine(death(attacker, () => { }));
			}
			else
			{
				StartCoroutine(DamageMoveByAttacker(push_power));
			}
			AudioClipsetting.play(AudioClipsetting.Call.on_damage, this);
		}
		else
		{
			// Non-player characters ignore push_power here and always take the impact reaction.
			StartCoroutine(DamageMoveByImpact(push_power));
		}
	}

	public void GimmickAddSP(IGimmickActionImplement gimmick)
	{
		if (ObjectPlayer.IsMatchType(gameObject))
		{
			StartCoroutine(GimmickAddSPCoroutine(gimmick));
		}
	}

	/// <summary>
	/// After the gimmick's push time, the storm gauge rises by the gimmick's damage value.
	/// </summary>
	private IEnumerator GimmickAddSPCoroutine(IGimmickActionImplement gimmick)
	{
		ParticleController.View(gameObject, gimmick.setting.damage_effect, "Cure");
		yield return new WaitForSeconds(gimmick.setting.pushtime);
		SystemBase<StormGaugeController>.Instance.AddGauge(gimmick.setting.damage);

		yield break;
	}

	// 治癒ギミック処理
	public void GimmickHeal(IGimmickActionImplement gimmick)
	{
		StartCoroutine(GimmickHealCoroutine(gimmick));
	}

	/// 治癒用のコルーチン
	private IEnumerator GimmickHealCoroutine(IGimmickActionImplement gimmick)
	{
		// エフェクト
		ParticleController.View(gameObject, m_model_effect_setting.fx_cure, "Cure");

		yield return new WaitForSeconds(gimmick.setting.pushtime);

		// 回復量計算
		m_GaugeController.Recovery((int)(character_setting.hp_max * (gimmick.setting.damage * 0.01f)), true);

		yield break;
	}

	// ダメージギミック処理
	public void GimmickDamage(IGimmickActionImplement gimmick)
	{
		StartCoroutine(GimmickDamageCoroutine(gimmick));
	}

	/// ダメージのコルーチン
	private IEnumerator GimmickDamageCoroutine(IGimmickActionImplement gimmick)
	{
		// Knockback starts before the damage lands, with this object passed as its own attacker.
		// The later death check therefore normally reads this object back from GetAttacker.
		DamageMoveSet(gameObject, gimmick.setting.push_power);

		// 到達加算
		if (ObjectEnemy.IsMatchType(gameObject))
		{
			// Every enemy that reaches this point adds one step to the storm gauge.
			SystemBase<StormGaugeController>.Instance.AddGauge(1);
		}

		yield return new WaitForSeconds(gimmick.setting.pushtime);

		m_GaugeController.AddDamage(gimmick.setting.damage);
		// The gimmick's damage is applied only after the push time has passed, and the death check
		// follows right away.
		StartCoroutine(death(m_GaugeController.GetAttacker(), () => { }));

		yield break;
	}

	/// <summary>
	/// Spins the character backward until it reaches a wall or field object, or the full distance,
	/// then checks for death and stands it up if it survives. A distance of zero or less uses the
	/// default from the spin settings.
	/// </summary>
	private IEnumerator DamageMoveByAttacker(float distance)
	{
		m_isDamage = true;
		m_isDamageMove = true;

		SpinMoveSetting spin_move_setting = DevelopPlayerSettings.instance.damageSpinMoveSetting;

		if (distance <= 0.0f)
		{
			distance = spin_move_setting.Distance;
		}

		Vector3 origin = this.transform.position;
		Vector3 direction = this.transform.forward * -1;
		// When nothing is hit, the target stops one unit short of the distance. For example,
		// distance 5 moves the character 4 units straight back.
		Vector3 position = origin + direction * (distance - 1);
		int layerMask = (1 << Define._layer_Field) | (1 << Define._layer_Layer3D);

		// レイヤーから攻撃された方向と距離を取る
		Ray ray = new Ray(origin + Vector3.up, direction);
		// The cast starts one unit above the feet and sweeps a sphere the size of the collision
		// radius along the backward direction, over the field and 3D layers.
		RaycastHit[] raycasthits = Physics.SphereCastAll(ray, m_collision_radius, distance, layerMask);

		// SortedList.Add throws on a duplicate key, so only the first hit at a given distance is
		// kept.
		SortedList<float, HitInfos> sort_lists = new SortedList<float, HitInfos>();
		foreach (RaycastHit h in raycasthits)
		{
			// The camera marker sits on these layers but must never stop the spin.
			if (h.collider.gameObject.Equals(FieldInterface.getInstance().m_camera_marker))
			{
				continue;
			}

			HitInfos temp;
			temp.obj = h.collider.gameObject;
			temp.distance = h.distance;
			temp.position = h.point;

			// 最短距離を取るためのリストに格納
			if (!sort_lists.ContainsKey(h.distance))
			{
				sort_lists.Add(h.distance, temp);
			}
		}

		// 最短距離の情報を取る
		foreach (HitInfos tmp in sort_lists.Values)
		{
			// The SortedList orders hits by distance, so its first value is the nearest one. The
			// spin stops at that hit distance, with no one-unit gap.
			distance = tmp.distance;
			position = origin + direction* tmp.distance;
			break;
		}

		sort_lists.Clear();

		// モーション設定
		AnimationPlay(m_motion_setting.spin, false);

		yield return new WaitForSeconds(spin_move_setting.WaitTime);
		// Starts the first tween stage after the settings' wait time. on_reach is cleared just
		// below and is expected to turn true when the tween reaches its target.
		SpinMove(position, spin_move_setting.FirstSpeed, spin_move_setting.FirstEaseType);

		on_reach = false;
		int hit_count = 0;
		int count = 0;

		while (true)
		{
			// 一定距離まで達したら速さを変える
			if (Vector3.Magnitude(origin - m_Transform.position) > distance * spin_move_setting.MidRating && count == 0)
			{
				iTween.Stop(gameObject);
				SpinMove(position, spin_move_setting.SecondSpeed, spin_move_setting.SecondEaseType);
				count = 1; 
			}

			if (on_reach) break;
			// Yields one frame per loop until the tween reports it has arrived.
			yield return true;
		}


		// 死亡
		var callback = new System.Action(() =>
		{
			// After the death check, the callback runs the enemy-skill destruct check.
			StartCoroutine(CheckEnemySkillPatternDestruct());
		});

		StartCoroutine(death(m_GaugeController.GetAttacker(), callback));

		// Waits for as long as the shattered death animation lasts, since AnimationPlay returns a
		// duration used as the wait here.
		yield return new WaitForSeconds(AnimationPlay(m_motion_setting.shattered_death, true));
		m_character_state_telegram.state = CharacterStateTelegram.State.None;

		// 死なずに生き残った時
		if (m_GaugeController.isAlive())
		{
			yield return new WaitForSeconds(AnimationPlay(m_motion_setting.stand_up, true));
			AnimationPlay(m_motion_setting.idle, false);
		}


		// The attack state ends and both damage flags clear only after any stand-up animation has
		// finished.
		this.SetAttackEnd();

		m_isDamage = false;
		m_isDamageMove = false;

		yield break;
	}

	/// <summary>
	/// The object stored in temp is turned toward the target point at ground height, so it faces it
	/// only horizontally. It then takes impact damage and a storm-power knockback, credited to this
	/// character's recorded attacker.
	/// </summary>
	private IEnumerator Set(HitInfos temp)
	{
		temp.position.y = 0;
		temp.obj.transform.LookAt(temp.position);
		temp.obj.SendMessage("OnImpactDamage", m_GaugeController.GetAttacker());
		if (ObjectEnemy.IsMatchType(gameObject))
		{
			SystemBase<StormGaugeController>.Instance.AddGauge(1);
		}
		GameObject attacker = m_GaugeController.GetAttacker();
		ObjectCharacterTemp.GetTemp<CharacterCore>(temp.obj).DamageMoveSet(attacker, mathstatus.GetStormPower());

		yield break;
	}

	/// <summary>
	/// Reacts to a hit without moving the character, then runs the death check.
	/// </summary>
	private IEnumerator DamageMoveByImpact(float distance)
	{
		m_isDamage = true;
		
		
		// An enemy that uses a weapon attack skips the damage motion entirely and only gets the
		// death check.
		if (!mWeaponAtkType.Equals(CharacterCore.eWeaponAtkType.NONE))
		{
			if (ObjectEnemy.IsMatchType(gameObject))// 敵だけに限った処理
			{
				StartCoroutine(death(m_GaugeController.GetAttacker(), () => { }));
				m_isDamage = false;
				yield break;
			}
		}

		// The damage motion does not interrupt an attack motion or a skill hit reaction.
		if (!CheckPlayMotion(m_attack_setting.motion) && !m_GaugeController.IsReceiveSkill())
		{
			AnimationPlay(m_motion_setting.damage01, false);
		}

		var callback = new System.Action(() =>
		{
			StartCoroutine(CheckEnemySkillPatternDestruct());
		});

		StartCoroutine(death(m_GaugeController.GetAttacker(), callback));

		// Returns to idle right away if the character survived and the damage clip is still the
		// one playing.
		if (m_GaugeController.isAlive() && CheckPlayClip(m_motion_setting.damage01))
		{
			AnimationPlay(m_motion_setting.idle, false);
		}

		m_isDamage = false;
		yield break;
	}

	/// <summary>
	/// Lists living characters on the 3D layer within the radius, leaving out this object. It lists
	/// enemies when isGetEnemy is true and players otherwise. Each entry holds this character's own
	/// collision radius and position, not the hit character's.
	/// </summary>
	private List<HitInfos> GetOverlapSphereCharacterInfo(float radius, bool isGetEnemy = false)
	{
		int layerMask = 1 << Define._layer_Layer3D;
		List<HitInfos> info_list = new List<HitInfos>();
		HitInfos add_info;
		Collider[] hit_cols = Physics.OverlapSphere(m_Transform.position, radius, layerMask);
		if (hit_cols.Length > 0)
		{
			foreach (Collider obj in hit_cols)
			{
				if (obj.gameObject.Equals(gameObject))
				{
					continue;
				}
				if (isGetEnemy)
				{
					if (ObjectEnemy.IsMatchType(obj.gameObject))
					{
						if (ObjectCharacterTemp.GetTemp<GaugeController>(obj.gameObject).isAlive())
						{
							add_info.obj = obj.gameObject;
							add_info.distance = m_collision_radius;
							add_info.position = m_Transform.position;
							info_list.Add(add_info);
						}
					}
				}
				else
				{
					if (ObjectPlayer.IsMatchType(obj.gameObject))
					{
						if (ObjectCharacterTemp.GetTemp<GaugeController>(obj.gameObject).isAlive())
						{
							add_info.obj = obj.gameObject;
							add_info.distance = m_collision_radius;
							add_info.position = m_Transform.position;
							info_list.Add(add_info);
						}
					}
				}
			}
		}
		return info_list;
	}

	public void OnDirectDamage(int point)
	{
		if (m_isDead)
		{
			return;
		}
		StartCoroutine(DirectDamage(point));
	}

	/// <summary>
	/// Applies a fixed amount of damage with no modifiers. The debug override still applies, and a
	/// value of zero or less deals nothing but still runs the death check.
	/// </summary>
	private IEnumerator DirectDamage(int point)
	{
		ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, this.name);
		
		m_character_state_telegram.state = CharacterStateTelegram.State.None;

		if (m_isDead==false)
		{
			if (DevelopPlayerSettings.instance.debugBattleSetting.Debug_Damage_Control && DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage > 0)
			{
				point = DevelopPlayerSettings.instance.debugBattleSetting.Debug_Set_Damage;
			}

			if (point > 0)
			{
				m_GaugeController.AddDamage(point);
			}
			var callback = new System.Action(() =>
			{

			});
			ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, this.name);
			// The death check runs with no attacker.
			StartCoroutine(death(null, callback));
		}
		ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, this.name);
		yield break;
	}

	public bool IsDeathChecking
	{
		get { return isDeathChecking; }
	}

	/// <summary>
	/// Deals damage equal to the current HP and then runs death on the given MonoBehaviour, so the
	/// coroutine's lifetime follows that component. A system kill passes its flag to both steps.
	/// </summary>
	public void toDeath(MonoBehaviour attacker, System.Action callback, bool isSystemKill = false)
	{
		m_GaugeController.AddDamage((int)m_GaugeController.GetHitPoint(), isSystemKill);
		attacker.StartCoroutine(death(attacker.gameObject, callback, isSystemKill));
	}

	/// <summary>
	/// Adds an inspector context-menu entry that kills this character at once, as a system kill.
	/// </summary>
	[ContextMenu("Debug Death")]
	private void DebugDeath()
	{
		toDeath(this, () =>
		{
		}, true);
	}

	private IEnumerator death(GameObject attacker, System.Action callback, bool isSystemKill = false)
	{
		// Unity's overloaded null check on this catches a destroyed component, and inactive
		// objects cannot run the death coroutines that follow.
		if (!this || !gameObject.activeInHierarchy)
		{
			yield break;
		}

		if (ObjectPlayer.IsMatchType(gameObject))
		{
			StartCoroutine(DeathPlayer(attacker, callback, isSystemKill));
		}
		else
		{
			StartCoroutine(DeathEnemy(attacker, callback, isSystemKill));
		}

		yield break;
	}

	

	private IEnumerator DeathPlayer(GameObject attacker, System.Action callback, bool isSystemKill = false)
	{
		// isDeathChecking stops a second death check from overlapping one that is already running.
		if (isDeathChecking)
		{
			yield break;
		}
		isDeathChecking = true;
		// Waiting first lets damage that is still arriving settle before the HP check.
		yield return new WaitForSeconds(model_effect_setting.damage_waittime);
		// A system kill forces the death sequence even if HP is left.
		if (!m_GaugeController.isAlive() || isSystemKill)
		{
			isDrop = false;
			bool is_skill_death = m_GaugeController.IsReceiveSkill();
			m_character_state_telegram.state = CharacterStateTelegram.State.Death;
			SystemBase<ScreenMarkerController>.Instance.DeathPlayerMarker(this);
			SystemBase<BattleNavigationController>.Instance.AddMessage("P_DEAD", this.gameObject);
			ObjectCharacterBase.DeadOfCharacter(gameObject, callback);

			// 戦闘停止中なら停止解除されるまで待機する
			if (!isSystemKill)
			{
				// Waits one frame at a time while the battle is not running.
				TryLoop loop = new TryLoop().setMethod(() => !m_isRunning);
				while (loop.Next()) yield return new WaitForEndOfFrame();
			}

			// ポーズ状態にしておきます
			APEvent_QuestMainMenu.Change_BattlePause_Set();

			LocationEntityBase<Quest>.getInstance().isDeathChangePlayer = true;
			// The pause set above is released by ChangePlayerNonPlayerCharacter through this
			// callback, which also clears the death-change flag.
			System.Action battle_pause_release = () => {
				APEvent_QuestMainMenu.Change_BattlePause_Release();
				LocationEntityBase<Quest>.getInstance().isDeathChangePlayer = false;
			};//ポーズ解除後の処理はヘッドのメソッドのコールバックにしておきます

			if (character_setting.is_explosion_death)
			{
				AnimationPlayForcing(m_motion_setting.damage05, false);
			}
			else
			{
				AnimationPlayForcing(m_motion_setting.death, false);
			}

			// 死亡
			LocationEntityBase<Quest>.getInstance().getIconContainer(name, false).component.icon_controller.FrontIconSpriteDead();
			AudioClipsetting.play(AudioClipsetting.Call.on_death, this);

			// プレイヤー死亡時のアビリティ
			foreach (GameObject Chr in ObjectPlayer.GetCharacters())
			{
				// Every player character, including this one, checks its player-death abilities.
				ObjectCharacterTemp.GetTemp<CharacterCore>(Chr).CheckStatusUpAbility(AbilityDefine.eType.STATUS_UP_PLAYER_DEAD);
			}
			if (!isSystemKill)
			{
				// 死亡エフェクトまで遅延が必要な場合があります。
				yield return new WaitForSeconds( m_model_effect_setting.explosion_waittime );
				if ( is_skill_death ) {
					ParticleController.View(gameObject, m_model_effect_setting.fx_finish, ParticleControllerGetter.death_style_name);
				}
				else {
					ParticleController.View(gameObject, m_model_effect_setting.fx_death, ParticleControllerGetter.death_style_name);
				}
			}
			// m_isDead guards the cleanup so it runs only once, even if the death sequence somehow
			// runs again.
			if (!m_isDead)
			{
				m_isDead = true;
				// ここで全部の状態異常を終了させる
				ForceEndAbnormalStatus(AbnormalStatusDefine.eType.ALL);
				ForceEndSelfAddAroundAura();
				ClearAroundAuraEft();
				// 全ての竜巻コンボを終了させる
				ForceEndComboSkillType(ComboSkillDefine.eType.ALL);
				ForceEndComboSkill();
                ClearDirectionObject(); 
                // ラスト1体なら補正がかかる奴
                if (ObjectPlayer.GetAliveCharacters() != null)
                {
                    // When exactly one player is still alive, that player gets the team-last
                    // ability check.
                    if (ObjectPlayer.GetAliveCharacters().Length == 1)
                    {
                        foreach (GameObject Chr in ObjectPlayer.GetAliveCharacters())
                        {
                            ObjectCharacterTemp.GetTemp<CharacterCore>(Chr).CheckStatusUpAbility(AbilityDefine.eType.STATUS_UP_TEAM_LAST);
                        }
                    }
                }
				if (!isSystemKill)
				{
					// 演出がバレる可能性があるため死亡後、注目の的XYMを消すまでそれなりに時間を開けます
					yield return new WaitForSeconds( m_model_effect_setting.death_waittime );
				}
				// The character swap is started before this character is turned inactive. The
				// release callback ends the pause once the swap is done.
				LocationEntityBase<Quest>.getInstance().ChangePlayerNonPlayerCharacter(this, battle_pause_release);
				ObjectPlayer.ResetCharacters();
				ObjectCharacterBase.RemoveActionAll(this.name);
				// スキル発動中に死んだ時にフリーズしたような状態になっているかもしれないので強制的に常態復帰
				isDeathChecking = false;
				ObjectCharacterBase.InactiveOfCharacter(gameObject);
				APEvent_QuestMainMenu.EventCheckBattleByPlayer();
				ChangeActive(false);
				yield return new WaitForSeconds(1.0f);
			}
		}


		// When the character survived, only these two lines run. They remove the dead action and
		// free the death check.
		ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_dead, this.name);
		isDeathChecking = false;
		yield break;
	}


	/// <summary>
	/// Calls the character pause event with false, polls each frame until the player guide stops
	/// running, then calls it with true.
	/// </summary>
	private IEnumerator DeathEnemy_GuideWait()
	{
		APEvent_QuestMainMenu.Event_Character_SetPuase( false ) ;
		while ( APEvent_PlayerGuide.IsPlayerGuideExec())
		{
			yield return true;
		}
		APEvent_QuestMainMenu.Event_Character_SetPuase( true ) ;
	}
}
