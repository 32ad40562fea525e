/*
 * Runs a character's attack cycle and the special-skill effects applied to it.
 * InitializeAttackSetting fills the static attack, order and skill tables while IS_LOAD_SETTING is
 * false, then builds m_attack_list from the character's attack_style. AttackExecute steps
 * m_attack_number through that list and plays the motion clip that GetClip resolves.
 * _AttackHitProcess then damages one target or every target near the judge collider, and
 * AttackEndProcessing clears the flags and cooldowns. AddEffectiveComboSkill queues effects in
 * mSelfEffectiveComboSkill; on each call, UpdateComboSkill activates those entries, counts down
 * their time and removes expired ones, and the query methods read the active entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

///
///照準機構のコアクラス
///
public partial class CharacterCore : MonoBehaviour {

	//---------------------------------------------------------------------
	// アニメーションのリスタート：Old
	//---------------------------------------------------------------------
	void RestartAnime() {
		// Replays only when an old clip exists, the current clip equals it, and that clip is not
		// damage05; playback resumes at m_anim_time with m_anim_speed.
		if ( m_anim_clip_old == null ) return;
		if ( m_anim_clip.Equals( m_anim_clip_old ) == false ) return;
		if ( m_anim_clip.Equals( m_motion_setting.damage05 ) ) return;
		AnimationCaller.Play( this.gameObject, m_anim_clip, m_anim_speed, m_anim_time );
	}

	//---------------------------------------------------------------------
	// アニメーションのリスタート：Freeze
	//---------------------------------------------------------------------
	void RestartAnimeFreeze() {
		// Unlike RestartAnime there is no damage05 exception here. A null m_anim_clip_old makes
		// Equals false, so the method returns without replaying.
		if ( m_anim_clip.Equals( m_anim_clip_old ) == false ) return;
		AnimationCaller.Play( this.gameObject, m_anim_clip, m_anim_speed, m_anim_time );
	}

	//---------------------------------------------------------------------
	// motion の取得
	//---------------------------------------------------------------------
	string GetClip( string motion ) {
		// An empty motion name yields an empty string, which makes CheckPlayMotion return false.
		if ( string.IsNullOrEmpty( motion ) ) return string.Empty;
		// Motion names are property names on MotionSetting, read by reflection. If that property
		// holds null, the idle clip is returned instead.
		PropertyInfo pi = MyRefretion.GetProperty<MotionSetting>( m_motion_setting, motion );
		return pi.GetValue( m_motion_setting, null ) == null ? m_motion_setting.idle : pi.GetValue( m_motion_setting, null ).ToString();
	}

	//---------------------------------------------------------------------
	// 引数のモーションと現在アニメーションがマッチするかを確認する
	//---------------------------------------------------------------------
	public bool CheckPlayMotion( string motion ) {
		bool ret = false;
		// Converts the motion name to a clip name first, because AnimationCaller compares clip
		// names.
		string clip = GetClip( motion );
		if ( string.IsNullOrEmpty( clip ) == false ) {
			ret = CheckPlayClip( clip );
		}
		return ret;
	}

	//---------------------------------------------------------------------
	// 引数のクリップと現在アニメーションがマッチするかを確認する
	//---------------------------------------------------------------------
	public bool CheckPlayClip( string clip ) {
		return AnimationCaller.CheckPlaying( m_GameObject, clip );
	}

	/// <summary>
	/// Incremented on every AttackExecute and never reset in this file, so it counts all attacks
	/// started.
	/// </summary>
	public int attack_count { get { return m_attack_count; } }
	public AttackSetting attack_setting { get { return m_attack_setting; } }

	void OnEnable() {
		// Runs on every enable, so a re-enabled character starts with no attack or storm in
		// progress.
		FlagIni();
	}

	//---------------------------------------------------------------------
	// フラグの初期化
	//---------------------------------------------------------------------
	private void FlagIni() {
		Debug.Log( "..........call charactercore . FlagIni @ {0}", this.name );
		m_is_attack = false;
		m_is_storm = false;

		// Destroys each queued temporary effect together with the objects of its child effects.
		// The list is then cleared so nothing is carried over to the next enable.
		foreach ( var eff in tmpEffect ) {
			if ( eff == null ) {
				Destroy( eff );
			} else {
				foreach ( var self_eff in eff.effects ) {
					if ( self_eff.gameObject ) Destroy( self_eff.gameObject );
				}
				if ( eff.gameObject ) Destroy( eff.gameObject );
			}
		}
		tmpEffect.Clear();

		// Guarded because the gauge controller may not be assigned yet.
		if( m_GaugeController ){
			m_GaugeController.Refresh();
		}

		// Characters with a weapon attack type keep their current clip; only the NONE type is
		// reset to the idle clip.
		if ( mWeaponAtkType.Equals( eWeaponAtkType.NONE ) == false ) return;
		if ( m_motion_setting != null ) {
			m_anim_clip = m_motion_setting.idle;
		}
	}

	//---------------------------------------------------------------------
	// 攻撃設定の初期化
	//---------------------------------------------------------------------
	private void InitializeAttackSetting() {
		// The master tables are static and shared, so they are loaded by the first instance only
		// and reused by all later ones.
		if ( IS_LOAD_SETTING == false ) {
			MST_ATTACK_SETTING = ILoadJsonUserDefault<AttackSetting>.GetInstance().GetAll();
			MST_ATTACK_ORDER_SETTING = ILoadJsonUserDefault<AttackOrderSetting>.GetInstance().GetAll();
			MST_SKILL_SETTING = ILoadJsonUserDefault<SkillSetting>.GetInstance().GetAll();
			IS_LOAD_SETTING = true;
		}
		// With no attack style, or one missing from the order table, m_attack_list stays empty and
		// m_attack_setting is left as it was; AttackExecute then returns early while it is null.
		if ( string.IsNullOrEmpty( m_character_setting.attack_style ) ) return;
		if ( MST_ATTACK_ORDER_SETTING.ContainsKey( m_character_setting.attack_style ) == false ) return;
		// Keyed by the current count, so each call appends at the next index; the first call uses
		// key 0.
		m_order_list.Add( m_order_list.Count, MST_ATTACK_ORDER_SETTING[m_character_setting.attack_style] );
		SelectAttackOrder();
		// SelectAttackOrder has just reset m_attack_number to 0, so the first entry of the chosen
		// order becomes the current attack.
		if ( m_attack_list.Count <= 0 ) return;
		m_attack_setting = m_attack_list[m_attack_number];
		
		SettingSkillList();

		// Motion events are attached for every attack in order 0, whichever order was chosen.
		// Unlike in SelectAttackOrder, these names are not checked, so each one must exist in
		// MST_ATTACK_SETTING.
		string[] order_list = m_order_list[0].attack_order.Split( ',' );
		
		
		for (int i = 0; i < order_list.Length; i++) {
			this.attachMotionEvent(gameObject, MST_ATTACK_SETTING[order_list[i]], false);
		}
	}

	//---------------------------------------------------------------------
	// 使用する攻撃順序の更新
	//---------------------------------------------------------------------
	public void SelectAttackOrder() {
		// The int overload excludes the upper bound, so with three orders atk_number is 0, 1 or 2.
		int atk_number = Random.Range( 0, m_order_list.Count );
		// The index restarts at 0 even when the same order is drawn again and the list is kept.
		m_attack_number = 0;
		// The list is rebuilt only for a newly drawn order. For example, with order 1 in use and 1
		// drawn again, the existing list is replayed from its start.
		if ( atk_number != m_old_order_number ) {
			m_attack_list.Clear();
			string[] order_list = m_order_list[atk_number].attack_order.Split( ',' );
			for ( int i = 0; i < order_list.Length; i++ ) {
				// Names missing from the attack table are skipped, so the list can be shorter than
				// the order string.
				if( MST_ATTACK_SETTING.ContainsKey( order_list[i] ) ){
					m_attack_list.Add( MST_ATTACK_SETTING[order_list[i]] );
				}
			}
			m_old_order_number = atk_number;
		}
	}

	//---------------------------------------------------------------------
	// 攻撃開始
	//---------------------------------------------------------------------
	public void AttackExecute() {
		if ( m_attack_setting == null ) return;
		if ( m_is_attack ) return;
		// Only the Contact state becomes Attack; any other state is left alone.
		if( m_non_control_state_telegram.state.Equals( NonControlStateTelegram.State.Contact ) ){
			m_non_control_state_telegram.state = NonControlStateTelegram.State.Attack;
		}
		// Registers the attack; AttackEndProcessing removes the same entry.
		ObjectCharacterBase.AddActionInfo( BattleDefine._action_type_attack, this.name );
		m_is_attack = true;
		m_target_decide = false;

		// While m_is_storm is set, the current m_attack_setting is kept instead of advancing to
		// the next list entry.
		if (m_is_storm == false) SetNextAttackSetting();

		if (!string.IsNullOrEmpty(m_attack_setting.abnormal))
		{
			this.mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_attack_setting.abnormal);
		}

		m_character_state_telegram.state = CharacterStateTelegram.State.AttackMotionPlay;
		AnimationPlay( GetClip( m_attack_setting.motion ), false );

		setWeapon( character_setting.weapon_attack );
		
		// Clearing m_attack_end lets AttackEndProcessing run once for this attack.
		m_attack_end = false;
		// The index is advanced after SetNextAttackSetting has read it. With three attacks, calls
		// use entries 0, 1 and 2; on the fourth call the index is 3, 3+1 > 3, and a new order is
		// drawn.
		m_attack_number++;
		m_attack_count++;
	}

	//---------------------------------------------------------------------
	// 攻撃ヒット処理
	//---------------------------------------------------------------------
	private bool _AttackHitProcess()
	{
		bool isHit = false;
				
		// Without a judge collider nothing is hit, and the character state is left unchanged.
		if( JudgeRangeCollider == null ) return isHit;
		
		m_character_state_telegram.state = CharacterStateTelegram.State.AttackImpact;

		// Weapon-type attacks hide the collider's renderer and spawn every configured hit effect
		// from this character toward m_target_object.
		bool isEffectiveTime = (!mWeaponAtkType.Equals(eWeaponAtkType.NONE));
		if (isEffectiveTime) {
			JudgeRangeCollider.renderer.enabled = false;
			if( m_attack_setting.attack_hit_fxs != null && m_attack_setting.attack_hit_fxs.Length > 0 ){
				foreach ( FxSettings attack_hit_fxs in m_attack_setting.attack_hit_fxs ){
					CallEffect( attack_hit_fxs, this.gameObject, m_target_object );			
				}
			}
		}

		// The gauge receives the attack parameters before any target's OnDamage is called in this
		// pass.
		m_GaugeController.SetAttackSetting(m_attack_setting, m_character_setting.mCryptAttack.Param, m_character_setting.st_critical, isEffectiveTime);
		if ( ObjectEnemy.IsMatchType( gameObject ) ) {
			// Enemies also report the storm state and whether the attack index contains the CHARGE
			// name.
			m_GaugeController.SetOtherAttackSetting(m_is_storm, m_attack_setting.index.Contains( BattleDefine.ENEMY_SKILL_TYPE.CHARGE.ToString() ));
		}

		// Contains is a substring test on the index. A THROW attack hits only the locked target
		// and skips the range search.
		if ( m_attack_setting.index.Contains( BattleDefine.ENEMY_SKILL_TYPE.THROW.ToString() ) ) {
			SingleAttack( ref isHit );
			// The locked target is cleared after each hit pass, so the next attack must choose one
			// again.
			m_target_object = null;
			return isHit;
		}

		List<GameObject> HitCharList = new List<GameObject>();
		// The range path needs both a range object name and a target list for m_tag_target;
		// otherwise nothing is hit.
		if( string.IsNullOrEmpty( m_attack_setting.range_object ) == false && ObjectCharacterBase.GetTargetList( m_tag_target ) != null ){
			switch( mWeaponAtkType ){
				case eWeaponAtkType.LASER:
					StartCoroutine( LaserAttack( isHit ,HitCharList) );
					break;

				case eWeaponAtkType.MISSILE:
					StartCoroutine( MissileAttack( isHit ,HitCharList) );
					break;

				case eWeaponAtkType.NONE:
				default:
					// NONE and any unlisted weapon type resolve their hits at once, in this call.
					RangeAttack( ref isHit ,ref HitCharList );
					break;
			}
		}
		m_target_object = null;
		return isHit;
	}

	//攻撃ヒット
	//---------------------------------------------------------------------
	// 攻撃ヒット：単体攻撃
	//---------------------------------------------------------------------
	private void SingleAttack( ref bool isHit ){
		if( m_target_object == null ) return;
		// Inactive targets are ignored, and so is the case with no target at all.
		if( m_target_object.activeSelf == false ) return;
		CharacterCore m_temp = ObjectCharacterTemp.GetTemp<CharacterCore>( m_target_object );
		// During a storm the target is turned to face the attacker before taking the hit.
		if( m_is_storm ){
			m_target_object.transform.LookAt( m_Transform );
		}
		float push_power = GetPushPower( m_target_object );
		// A target under a no-damage effect takes no push, but OnDamage is still called.
		if( m_temp.IsComboSkillNoDamage() ){
			push_power = 0;
		}

		// Each enemy hit adds 1 to the storm gauge and 1 to the chain. If the compatibility rate
		// is above 1.0, for example 1.5, each also gets TYPE_BONUS more, with the chain's bonus
		// flag set.
		if( ObjectEnemy.IsMatchType( m_target_object ) ){
			SystemBase<StormGaugeController>.Instance.AddGauge( 1 );
			SystemBase<ChainController>.Instance.AddChain( 1,false );
			if( MathStatus.GetUnitTypeCompatibleRate( this.gameObject, m_target_object ) > 1.0f ){
				SystemBase<StormGaugeController>.Instance.AddGauge( SystemBase<StormGaugeController>.Instance.TYPE_BONUS );
				SystemBase<ChainController>.Instance.AddChain( SystemBase<ChainController>.Instance.TYPE_BONUS,true );
			}
		}

		// Dead targets take no damage, but isHit is still set for them.
		if( m_temp.GaugeController.isAlive() ){
			m_temp.OnDamage( m_GameObject, push_power );
		}
		isHit = true;
	}

	//---------------------------------------------------------------------
	// 攻撃ヒット：範囲攻撃
	//---------------------------------------------------------------------
	private void RangeAttack( ref bool isHit ,ref List<GameObject> HitCharList ){
		CharacterCore m_temp = ObjectCharacterTemp.GetTemp<CharacterCore>( m_target_object );
		// HitCharList is carried across repeated calls, such as the per-frame laser passes, so
		// each target is hit at most once per attack.
		foreach ( var target in ObjectCharacterBase.GetTargetList( m_tag_target ) ) {
			if( target == null ) continue;
			if ( target.activeSelf == false ) continue;
			if ( HitCharList.Contains( target ) ) continue;
			// Without a locked target, the first live target (gimmick or not) is adopted as
			// m_target_object; once a target is locked, gimmicks are skipped.
			if ( m_target_object != null ) {
				if ( ObjectGimmick.IsMatchType( target ) ) continue;
			} else {
				m_target_object = target;
			}
			m_temp = ObjectCharacterTemp.GetTemp<CharacterCore>( target );
			
			// If the judge collider is gone, for example between laser frames, the pass stops.
			if ( JudgeRangeCollider == null ) return;
				
				float distance =Vector3.Magnitude (JudgeRangeCollider.transform.position-target.transform.position);

			// This is a coarse distance gate. With collider z-scale 3 and capsule radius 0.5 the
			// limit is 4.5, so a target 5 units away is skipped unless IsJudgeCharacter accepts
			// it.
			float distanceJudge = JudgeRangeCollider.transform.localScale.z + m_temp.model_setting.capsule_radius + 1f;
			
			if( distance > distanceJudge && IsJudgeCharacter( target ) == false ) continue;

					// The exact collider test, or an IsJudgeCharacter match, decides the hit.
					if ( m_temp.CheckOnJudgeCollider( JudgeRangeCollider ) || IsJudgeCharacter( target ) ) {
						if( m_is_storm ){
							target.transform.LookAt( m_Transform );
						}
						float push_power = GetPushPower( target );
						if ( m_temp.IsComboSkillNoDamage() ) push_power = 0;
						if( ObjectEnemy.IsMatchType( target ) ){
							SystemBase<StormGaugeController>.Instance.AddGauge( 1 );
							SystemBase<ChainController>.Instance.AddChain( 1,false );
							if( MathStatus.GetUnitTypeCompatibleRate( this.gameObject, target ) > 1.0f ){
								SystemBase<StormGaugeController>.Instance.AddGauge( SystemBase<StormGaugeController>.Instance.TYPE_BONUS );
								SystemBase<ChainController>.Instance.AddChain( SystemBase<ChainController>.Instance.TYPE_BONUS,true );
							}
						}
						if( m_temp.GaugeController.isAlive() ){
							m_temp.OnDamage( m_GameObject, push_power );
						}
						isHit = true;
						HitCharList.Add(target);
					}
		}
	}

	//---------------------------------------------------------------------
	// 攻撃時のエフェクト派生処理
	//---------------------------------------------------------------------
	private IEnumerator LaserAttack( bool isHit , List<GameObject> HitCharList ){
		// The laser runs for x + y of the first hit effect's move time, so attack_hit_fxs must not
		// be empty. For example, (0.5, 1.0) gives 1.5 seconds of battle time.
		Vector3 move_time = ParticleControllerGetter.move_time(m_attack_setting.attack_hit_fxs[0].fx_type);
		float		AtkDuration = move_time.x+move_time.y;
		while(AtkDuration > 0){
			RangeAttack( ref isHit, ref HitCharList );
			// Battle delta time is used, so the laser's duration follows the battle clock rather
			// than real time.
			AtkDuration -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	private IEnumerator MissileAttack( bool isHit ,List<GameObject> HitCharList ){
		// A missile resolves in a single range pass, run inside a coroutine.
		RangeAttack( ref isHit ,ref HitCharList  );
		yield break;
	}

	//---------------------------------------------------------------------
	// 攻撃の終了処理
	//---------------------------------------------------------------------
	private IEnumerator AttackEndProcessing(){
		// m_attack_end makes this processing run once per attack.
		if ( m_attack_end ) yield break;
		// Skills keep their weapon; ordinary attacks return to the default weapon.
		if( !m_is_skill ) setWeapon( character_setting.weapon_default );
		m_attack_end = true;
		AttackExitCheckCorutine = null;
		// An enemy skill ends any storm and resets both enemy timers. Setting the index to the
		// list count makes the next SetNextAttackSetting draw a new order.
		if ( m_is_enemy_skill ) {
			if ( m_is_storm ) m_is_storm = false;			
			m_is_enemy_skill = false;
			ObjectCharacterTemp.GetTemp<EnemyTimeInfo>( this.gameObject ).ChargeTimeInit();
			ObjectCharacterTemp.GetTemp<EnemyTimeInfo>( this.gameObject ).AttackTimeInit();
			m_attack_number = m_attack_list.Count;
		}else if ( m_attack_number >= m_attack_list.Count ) {
			if (ObjectEnemy.IsMatchType(gameObject)) {
				ObjectCharacterTemp.GetTemp<EnemyTimeInfo>( this.gameObject ).AttackTimeInit();
			} else {
				yield return new WaitForSeconds( character_setting.atk_cooltime );
			}
		}
		m_is_attack = false;
		// The character's own abnormal status, or NONE, replaces the one the attack applied in
		// AttackExecute.
		if (string.IsNullOrEmpty(m_character_setting.Abnormal))
		{
			this.mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, "NONE");
		}
		else
		{
			this.mAddAbnormalStatus.SetAddAbnormalStatusParam(this.gameObject, m_character_setting.Abnormal);
		}
		// Only Attack returns to Wait, which mirrors the Contact-to-Attack change in
		// AttackExecute.
		if ( m_non_control_state_telegram.state.Equals( NonControlStateTelegram.State.Attack ) ) {
			m_non_control_state_telegram.state = NonControlStateTelegram.State.Wait;
		}
		ObjectCharacterBase.RemoveActionInfo( BattleDefine._action_type_attack, this.name );
		// After half a second, if the state has reached None, the quest menu's attack flag is
		// cleared.
		yield return new WaitForSeconds( 0.5f );
		if ( m_non_control_state_telegram.state.Equals( NonControlStateTelegram.State.None ) ) {
			LocationEntityBase<QuestMainMenu>.getInstance().isAttack = false;
		}

		// Enemies drop their homing target once the attack ends.
		if (ObjectEnemy.IsMatchType(gameObject)) {
			HomingTarget = null;
		}

		// Clearing the handle marks the end-processing coroutine as finished.
		AttackEndProcessingCorutine = null;
		yield break;
	}

	//---------------------------------------------------------------------
    //
	// 次使用攻撃を設定する
	//
	//---------------------------------------------------------------------
	private void SetNextAttackSetting(){
	   // An index past the last entry makes SelectAttackOrder draw a new order and reset the index
	   // to 0.
	   if(m_attack_number+1 > m_attack_list.Count){
	     SelectAttackOrder();
	   }
	   // The list holds the shared master objects, so the clone lets the motion be replaced
	   // without changing MST_ATTACK_SETTING.
	   m_attack_setting = m_attack_list[m_attack_number].Clone(); //モーション差し替え用にクローン
	}

	//---------------------------------------------------------------------
    //
	// 攻撃終了状態をセットする
	//
	//---------------------------------------------------------------------
	private void SetAttackEnd(){
		// Only the stored coroutine references are cleared here; StopCoroutine is not called on
		// them.
		if(AttackExitCheckCorutine != null){
			AttackExitCheckCorutine= null;
		}
		if(AttackEndProcessingCorutine != null){
		   AttackEndProcessingCorutine= null;
		}
		if(!m_attack_end){
		  m_attack_end = true;
		}
		if(m_is_attack){
		  m_is_attack = false;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	// 必殺技(SkillComboSkill)
	//-------------------------------------------------------------------------------------------------------

	//消費コスト取得
	public int GetComboSkillUseCost { get { return mComboSkill.UseCost; } }
	
	//技名称取得
	public string GetComboSkillName { get { return mComboSkill.Name; } }
	//技の説明文取得
	public string GetComboSkillText { get { return mComboSkill.Text; } }
	//必殺技がアクティブか取得
	public bool IsComboSkillActive { get { return mComboSkill.IsActive; } }

	//必殺技の更新
	public void UpdateComboSkill() {
		//自身にかかっている必殺技効果のステータス更新
		UpdateComboSkillStartSelfEffective();
		//必殺技が有効中なら、継続時間の更新
		if ( IsComboSkillActive ) {
			// Pending effects were activated just above, so UpdateComboSkillKeepTimeSelfEffective
			// below also ticks a newly activated effect in this same call.
			UpdateComboSkillKeepTime();
		}
		//自身にかかっている必殺技効果の継続時間の更新
		UpdateComboSkillKeepTimeSelfEffective ();

		CheckExecComboSkillSelfEffective ();

	}
	
	//必殺技が発動可能か
	public bool IsUseComboSkill () {
		// Both checks must pass: a skill type other than NONE, and a storm stock of at least
		// UseCost.
		bool is_ret = true; 

		//必殺技が登録されているか
		if ( mComboSkill.Type == ComboSkillDefine.eType.NONE ) {
			is_ret = false; 
		}

		//ストームゲージ残量チェック
		//必殺技のコストチェック
		if( SystemBase<StormGaugeController>.Instance.StormGaugeStock < GetComboSkillUseCost ) {
			is_ret = false;
		}
		
		return is_ret;
	}

	//必殺技からステータス効果を追加
	public void AddEffectiveComboSkill ( COMBOSKILL ComboSkill ) {
		
		//★ List（SELF_EFFECTIVE_COMBOSKILL）に追加
		SELF_EFFECTIVE_COMBOSKILL add_self_effective_combo_skill = new SELF_EFFECTIVE_COMBOSKILL ();
		
		// Copies the skill's values into a new entry; UpdateComboSkillStartSelfEffective activates
		// it later.
		add_self_effective_combo_skill.Type = ComboSkill.Type;
		add_self_effective_combo_skill.KeepTime = ComboSkill.KeepTime;
		add_self_effective_combo_skill.Value01 = ComboSkill.Value01;
		add_self_effective_combo_skill.Value02 = ComboSkill.Value02;
		add_self_effective_combo_skill.Value03 = ComboSkill.Value03;
		add_self_effective_combo_skill.Value04 = ComboSkill.Value04;
		add_self_effective_combo_skill.Value05 = ComboSkill.Value05;
		add_self_effective_combo_skill.ValueHandling = ComboSkill.ValueHandling;
		
		add_self_effective_combo_skill.AddChrName = ComboSkill.AddChrName;
		add_self_effective_combo_skill.Abnormal = ComboSkill.Abnormal;
		// The lists are copied, so later changes to mComboSkill's lists leave queued effects
		// unchanged.
		add_self_effective_combo_skill.StatusUpList = new List <ComboSkillDefine.eStatusUpType> (ComboSkill.StatusUpList);
		add_self_effective_combo_skill.TargetChar = ComboSkill.TargetChar;
		add_self_effective_combo_skill.Element = new List <BattleDefine.ELEMENT_TYPE> (ComboSkill.Element);
		add_self_effective_combo_skill.UnitType = new List <BattleDefine.UNIT_TYPE> (ComboSkill.UnitType);
		
		mSelfEffectiveComboSkill.Add( add_self_effective_combo_skill );
	}

	//ステータス効果が有効中か調べる
	public bool IsEffectiveComboSkill ( ComboSkillDefine.eType CheckType ) {
		bool is_ret = false;
		
		//自身にかかっている必殺技効果を調べる
		for ( int i = 0; i < mSelfEffectiveComboSkill.Count; i++ ) {
			SELF_EFFECTIVE_COMBOSKILL in_my_combo_skill = mSelfEffectiveComboSkill[i];
			// Returns true at the first entry of the given type that is active.
			if ( in_my_combo_skill.Type == CheckType ) {
				if ( in_my_combo_skill.IsActive ) {
					is_ret = true;
					break;
				}	
			}
		}
		
		return is_ret;
	}
	
	//自身が対象の、敵へのダメージを加算する効果の値を取得
	public int GetComboSkillAddDamage () {
		int ret_value = 0;
		
		for( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			
			// Values are not summed: the last active ADD_DAMAGE entry in the list sets the result.
			// Its base is the character's maximum HP.
			if( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ADD_DAMAGE ) {
				if ( WkSelfEffComboSkill.IsActive == false ) continue;
				ret_value = (int)BattleDefine.CalcAddParam ( this, WkSelfEffComboSkill.ValueHandling, this.GaugeController.getHitpointIns().MaxValue, WkSelfEffComboSkill.Value01 );
			}
		}
		
		return ret_value;
	}
	
	//自身が対象の、ボス属性の敵への攻撃増加する効果の値を取得
	public int GetComboSkillElementBossAddAtk ( BattleDefine.ELEMENT_TYPE CheckElement ) {
		int ret_value = 0;
		
		//条件にあった有効中の効果を調べる
		for( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			
			if( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ELEMENTBOSS_DMGUP ) {
				if ( WkSelfEffComboSkill.IsActive == false ) continue;//有効中か調べる				
				
				//有効な属性をループ
				foreach ( BattleDefine.ELEMENT_TYPE wEffElement in WkSelfEffComboSkill.Element ) {
					//同属性か
					if ( wEffElement == CheckElement ) {
						//今の攻撃力に割合を加算
						ret_value = (int)BattleDefine.CalcAddParam ( this, WkSelfEffComboSkill.ValueHandling, this.mOrgAttack, WkSelfEffComboSkill.Value01 );
					}
				}
			}
		}
		
		return ret_value;
	}
	
	//自身がダメージを無効化する必殺技効果が有効中か調べる
	public bool IsComboSkillNoDamage () {
		bool is_ret = false;
		
		for( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			
			// Only the last NO_DAMAGE entry in the list decides the result, active or not.
			if( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.NO_DAMAGE ) {				
				if ( WkSelfEffComboSkill.IsActive ) {//有効中か調べる				
					is_ret = true;					
				} else {
					is_ret = false;					
				}
			}
		}		
		return is_ret;		
	}
	
	//破壊できるギミック一覧を取得
	public List <BattleDefine.ELEMENT_TYPE> GetBreakableElementWallList () {
		for ( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			
			//有効中か調べる
			if ( WkSelfEffComboSkill.IsActive == false ) {
				return null;
			}
			
			//破壊可能な壁のリストを取得
			if ( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.BREAK_DMGWALL ) {
				return WkSelfEffComboSkill.Element;
			}
		}
		return null;
	}
	
	//対象の値を返す（Type依存）
	public float GetStatusChangeParam ( ComboSkillDefine.eType CheckType ) {
		//条件にあった有効中の効果を調べる
		for( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			// The first entry of the given type decides the result. Only the six listed types
			// return Value01; an inactive entry returns 0.
			if ( CheckType != WkSelfEffComboSkill.Type ) continue;
			
			if ( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ATK_UP ||
					WkSelfEffComboSkill.Type == ComboSkillDefine.eType.DEF_UP ||
					WkSelfEffComboSkill.Type == ComboSkillDefine.eType.SPEED_UP ||
					WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ATK_RANGE_UP ||
					WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ATK_COOLTIME_UP	||
					WkSelfEffComboSkill.Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG ) {
				//有効中か調べる
				if ( WkSelfEffComboSkill.IsActive == false ) return 0f;
				return WkSelfEffComboSkill.Value01;
			}
		}
		return 0f;
	}
	
	//自身が対象の、隙のある敵から受けたダメージを加算する効果の値を取得
	public float GetComboSkillUnitTypeDmgDownRate ( BattleDefine.UNIT_TYPE AtkType ) {
		// A rate of 1 means no change. The first active UNITTYPE_DMGDOWN entry ends the search,
		// and the result stays 1 if its unit types do not include AtkType.
		float ret_value = 1f;
		
		//条件にあった有効中の効果を調べる
		for( int idx = 0 ; idx < mSelfEffectiveComboSkill.Count ; idx++ ) {
			SELF_EFFECTIVE_COMBOSKILL WkSelfEffComboSkill = mSelfEffectiveComboSkill[idx];
			
			if( WkSelfEffComboSkill.Type == ComboSkillDefine.eType.UNITTYPE_DMGDOWN ) {
				if ( WkSelfEffComboSkill.IsActive == false ) continue;//有効中か調べる				
				
				//有効なユニットタイプをループ
				foreach ( BattleDefine.UNIT_TYPE wEffUnitType in WkSelfEffComboSkill.UnitType ) {
					//同属性か（今は等価だが、強い弱いになったり数値によって処理が異なる予定なので、別処理にしておく。）
					if ( wEffUnitType == AtkType ) {
						ret_value = WkSelfEffComboSkill.Value01;
					}
				}
				break;
			}
		}
		return ret_value;
	}
	
	//必殺技効果の設定
	public void SetComboSkillParam ( string SkillIndex ) {
		// If no setting is found, mComboSkill is left unchanged.
		ComboSkillSetting wSetting = LoadJsons_ComboSkillSetting.Get ( SkillIndex );
		
		if ( wSetting != null ) {
			mComboSkill.Name = wSetting.skill_name;
			// Enum.Parse throws when the text names no enum value.
			mComboSkill.Type = (ComboSkillDefine.eType)System.Enum.Parse(typeof(ComboSkillDefine.eType), wSetting.skill_categoly ); 
			mComboSkill.Text = wSetting.skill_explain_text;
			mComboSkill.KeepTimeMax = wSetting.skill_continuation;
			mComboSkill.EffectiveUnitType = (BattleDefine.UNIT_TYPE)System.Enum.Parse(typeof(BattleDefine.UNIT_TYPE), wSetting.effective_unit_type ); 
			mComboSkill.UseCost = wSetting.skill_cost;
			if ( string.IsNullOrEmpty ( wSetting.target_char ) ) {
				mComboSkill.TargetChar = ComboSkillDefine.eTargetChar.NONE;
			} else {
				mComboSkill.TargetChar = (ComboSkillDefine.eTargetChar)System.Enum.Parse(typeof(ComboSkillDefine.eTargetChar), wSetting.target_char ); 				
			}
			mComboSkill.Value01 = wSetting.skill_value_1;
			mComboSkill.Value02 = wSetting.skill_value_2;
			mComboSkill.Value03 = wSetting.skill_value_3;
			mComboSkill.Value04 = wSetting.skill_value_4;
			mComboSkill.Value05 = wSetting.skill_value_5;
			if ( string.IsNullOrEmpty ( wSetting.value_handling ) ) {
				mComboSkill.ValueHandling = BattleDefine.eValueHandling.NONE;
			} else {
				mComboSkill.ValueHandling = (BattleDefine.eValueHandling)System.Enum.Parse(typeof(BattleDefine.eValueHandling), wSetting.value_handling ); 
			}
			// Records this object's name on the skill.
			mComboSkill.AddChrName = gameObject.name ;
			if ( string.IsNullOrEmpty ( wSetting.skill_abnormal ) ) {
				mComboSkill.Abnormal = AbnormalStatusDefine.eType.NONE;
			} else {
				mComboSkill.Abnormal = (AbnormalStatusDefine.eType)System.Enum.Parse(typeof(AbnormalStatusDefine.eType), wSetting.skill_abnormal );
			}
			if ( string.IsNullOrEmpty ( wSetting.status_up_list ) ) {
				// An empty list text adds a single NONE entry. The three lists are appended to and
				// never cleared, so a second call adds to them.
				mComboSkill.StatusUpList.Add ( ComboSkillDefine.eStatusUpType.NONE );
			} else {				
				string[] tmpStatusUpList = wSetting.status_up_list.Split( ',' );
				foreach ( string wStatusUp in tmpStatusUpList ) {
					mComboSkill.StatusUpList.Add( (ComboSkillDefine.eStatusUpType)System.Enum.Parse(typeof(ComboSkillDefine.eStatusUpType), wStatusUp) );
				}
			}
			if ( string.IsNullOrEmpty ( wSetting.element ) ) {
				mComboSkill.Element.Add ( BattleDefine.ELEMENT_TYPE.NONE );
			} else {
				string[] tmpElementList = wSetting.element.Split( ',' );
				foreach ( string wElement in tmpElementList ) {
					// Elements are numeric; for example "1,3" adds the enum values cast from 1 and
					// 3. int.Parse throws on non-numeric text.
					int tmpElementInt = int.Parse(wElement);
					mComboSkill.Element.Add( (BattleDefine.ELEMENT_TYPE)tmpElementInt );
				}
			}
			if ( string.IsNullOrEmpty ( wSetting.unitType ) ) {
				mComboSkill.UnitType.Add ( BattleDefine.UNIT_TYPE.NONE );
			} else {
				string[] tmpUnitTypeList = wSetting.unitType.Split( ',' );
				foreach ( string wUnitType in tmpUnitTypeList ) {
					int tmpUnitTypeInt = int.Parse(wUnitType);
					mComboSkill.UnitType.Add( (BattleDefine.UNIT_TYPE)tmpUnitTypeInt );
				}
			}
		}
	}

	//自身にかかっている必殺技効果のステータス更新
	private void UpdateComboSkillStartSelfEffective() {
		if ( mSelfEffectiveComboSkill.Count <= 0 ) return;
		int i = 0;
		// A manual index is used because entries are removed inside the loop.
		while ( i < mSelfEffectiveComboSkill.Count ) {
			SELF_EFFECTIVE_COMBOSKILL in_my_combo_skill = mSelfEffectiveComboSkill[i];
			
			if ( in_my_combo_skill.IsActive == true ) {//アクティブの場合は処理終了
				++i;
				continue;
			} else if ( CheckPairAbnormalStatus( in_my_combo_skill.Type ) ) {//アクティブでない場合、対応する状態異常状態にない時
				++i;
				continue;
			}
			
			switch ( in_my_combo_skill.Type ) {
				// These two types only log an error, yet they are still marked active below.
				case ComboSkillDefine.eType.STATUS_UP :
				case ComboSkillDefine.eType.ATK_UP_HP_CUT :
				{
					Debug.LogError("STATUS_UP Convert Error!! ====================================================");
				}
				break;
					
				case ComboSkillDefine.eType.ATK_UP :
				case ComboSkillDefine.eType.DEF_UP :
				case ComboSkillDefine.eType.SPEED_UP :
				case ComboSkillDefine.eType.ATK_RANGE_UP :
				case ComboSkillDefine.eType.ATK_COOLTIME_UP :
					ExecComboSkillStatusUp( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.CURE :
					ExecComboSkillCure ( in_my_combo_skill );
					break;

				// ADD_DAMAGE, ENEMYATK_NOTARGET and UNITTYPE_DMGDOWN need no start action; the
				// query methods read the first and last of these later.
				case ComboSkillDefine.eType.ADD_DAMAGE :
					break;
					
				case ComboSkillDefine.eType.ADD_ABNORMAL :
					ExecComboSkillAddAbnormal ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.CURE_ABNORMAL :
					ExecComboSkillCureAbnormal ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.NO_DAMAGE :
					// The no-damage effect itself only shows a status effect here; it works
					// through IsComboSkillNoDamage during hits.
					CreateChangeStatusEft( "body", "eff_cm_0311_00", "Cure" );
					break;
					
				case ComboSkillDefine.eType.ENEMYATK_TARGET :
					ExecComboSkillEnemyAtkTarget ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.ENEMYATK_NOTARGET :
					break;
					
				case ComboSkillDefine.eType.BREAK_DMGWALL :
					ExecComboSkillBreakDmgWall ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG :
					ExecComboSkillAtkUpSlowlyDmg ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.SUICIDE_ALL_CURE :
					ExecComboSkillSuicideAllCure ( in_my_combo_skill );
					break;
					
				case ComboSkillDefine.eType.UNITTYPE_DMGDOWN :
					break;
					
				case ComboSkillDefine.eType.HP_DRAIN :
					ExecComboSkillHPDrain ( in_my_combo_skill );
					break;	

				case ComboSkillDefine.eType.SP_DOWN :
					ExecComboSkillSPDown ( in_my_combo_skill );
					break;
					
				default :
					Debug.Log("UpdateComboSkillStartSelfEffective Error!! ====================================================");
					break;
			}
			
			// Set only after the start action, so each effect's start action runs once.
			in_my_combo_skill.IsActive = true ;
			
			// The int cast truncates, so a KeepTime of -1.5 also counts as -1. Such one-shot
			// effects end and are removed at once, and i is not advanced because the next entry
			// moves into slot i.
			if ( (int)in_my_combo_skill.KeepTime == -1 ) {
				EndEffectiveComboSkill ( in_my_combo_skill );
				mSelfEffectiveComboSkill.RemoveAt ( i );
				
				//ステータス更新（アイコン表示）
				if ( m_icon_object != null ) {
					status_controller.UpdateStatusIcon (this);
				}
				
				Debug.Log("UseOnceEnd EffectiveComboSkill : {0} ----------------------------------------",in_my_combo_skill.Type);
				continue;
			} else {
				//ステータス更新（アイコン表示）
				if ( m_icon_object != null ) {
					status_controller.UpdateStatusIcon (this);
				}
				
				++i;
			}
		}
	}

	//必殺技継続時間更新
	private void UpdateComboSkillKeepTime () {
		// A time of zero or less means nothing is counting down.
		if ( mComboSkill.KeepTime <= 0 ) {
			return;
		}
		// For example, with 0.3 left and a delta of 0.5 the time becomes -0.2, and the skill ends.
		mComboSkill.KeepTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime ();
		
		//必殺技継続時間終了
		if ( mComboSkill.KeepTime <= 0 ) {
			Debug.Log("UpdateComboSkillKeepCount : ComboSkill End {0} ----------------------------------------",this.gameObject.name);
			EndComboSkill ();
		}
	}

	//自身にかかっている必殺技効果の継続時間の更新
	private void UpdateComboSkillKeepTimeSelfEffective () {
		if ( mSelfEffectiveComboSkill.Count <= 0 ) return;
		int i = 0;
		while ( i < mSelfEffectiveComboSkill.Count ) {
			SELF_EFFECTIVE_COMBOSKILL in_my_combo_skill = mSelfEffectiveComboSkill[i];
			if ( in_my_combo_skill.IsActive == false ) {
				++i;
				continue;				
			}
			// A time of zero or less is never counted down and so never expires here.
			if ( in_my_combo_skill.KeepTime <= 0 ) {//継続時間が無制限
				++i;
				continue;
			}
			in_my_combo_skill.KeepTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime ();
			// An expired effect is ended and removed; i stays put because the next entry moves
			// into slot i.
			if ( in_my_combo_skill.KeepTime <= 0 ) {
				EndEffectiveComboSkill ( in_my_combo_skill );
				mSelfEffectiveComboSkill.RemoveAt ( i );
				
				//ステータス更新（アイコン表示）
				if ( m_icon_object != null ) {
					status_controller.UpdateStatusIcon (this);
				}
				
				Debug.Log("End EffectiveComboSkill : {0} ----------------------------------------",in_my_combo_skill.Type);
			} else {
				++i;
			}
		}
	}
}
