/*
 * Controls what is shown of a battle character and runs its ability effects, and also runs a
 * coroutine that plays a key-enemy camera sequence once the battle is ready. AddAbility builds the
 * abilities a character owns into mAbilityList from settings. ExecStartUpAbility, CheckAddAbility
 * and CheckStatusUpWaveStartAbility give clones of those abilities to target characters through
 * AddEffectiveAbility, which fills each target's mSelfEffectiveAbilityList. UpdateAbility is the
 * per-tick step that applies new entries once, counts down timed ones and removes expired ones.
 * The event checks (cure, drain, abnormal, gauge) read only the effective list, and every removal
 * goes through EndEffectiveAbility so that stat additions are subtracted again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class CharacterCore : MonoBehaviour
{
	/// <summary>
	/// Coroutine for a key enemy: it waits until the quest menu, navigation, battle-object and
	/// quest singletons exist, then polls once per frame until characters may act, runs the camera
	/// sequence once and ends.
	/// </summary>
	IEnumerator Event_KeyEnemy_CameraWork_Coroutine()
	{
		// Each yield of a non-null value waits one frame, so these loops just poll until the
		// singleton is created.
		while(LocationEntityBase<QuestMainMenu>.getInstance() == null){
			
			yield return true;
		}

		while(SystemBase<BattleNavigationController>.Instance == null){
			
			yield return true;
		}
		
		while(SystemBase<BattleObjectController>.Instance == null){
			
			yield return true;
		}
		
		while(LocationEntityBase<Quest>.getInstance() == null){
			
			yield return true;
		}

		if(SystemBase<ScreenMarkerController>.Instance != null){
			// Places this character's screen marker once, at its current position, before the
			// polling loop starts.
			SystemBase<ScreenMarkerController>.Instance.UpdateMarkerOfCharacter(m_Transform.position, this);
		}
		
		while(true)
		{
			yield return true;

			// A reserved skill costs one extra frame here, but execution still falls through to
			// the checks below in that same pass.
			if(SystemBase<SkillDialogController>.Instance != null && SystemBase<SkillDialogController>.Instance.ReservationSkill()){
				yield return true;
			}
			
			if(APEvent_PlayerGuide.IsPlayerGuideExec()){
				continue;
			}
			
			if(LocationEntityBase<QuestMainMenu>.getInstance() == null ||
			   LocationEntityBase<QuestMainMenu>.getInstance().isBattle == false){
				continue;
			}

			// The Quest instance is not null-checked again here; the loop relies on the earlier
			// wait having seen it exist.
			if(LocationEntityBase<Quest>.getInstance().isChangingPlayer){
				continue;
			}
			
			// Runs once: when the characters may act, everything except this character is hidden
			// and the camera sequence starts; the callback restores the scene.
			if(APEvent_QuestMainMenu.Is_Character_Acting == true)
			{
				LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = true;
				
				ObjectEnemy.ResetCharacters();
				FieldInterface.getInstance().PressUpForcing();
				
				// The same empty list and the same gameObject are passed to the hide call and to
				// the restore call in the callback, so the restore reverses exactly what was
				// hidden.
				List<GameObject> target = new List<GameObject>();
				ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(false, target, gameObject);
			
				ChangeGaugeHideStatus(false);
				SystemBase<BattleNavigationController>.Instance.SetActive(false);

				APEvent_QuestMainMenu.Event_Character_SetPuase(false);

				// Waits one frame between pausing the characters and turning off the battle panel.
				yield return true;
				
				SystemBase<BattleObjectController>.Instance.OffBattlePanel();

				System.Action callback = delegate() {
				
					SystemBase<BattleObjectController>.Instance.OnBattlePanel();
					
					ChangeGaugeHideStatus(true);
					ObjectCharacterBase.ChangeActiveStateFromAllExceptTarget(true, target, gameObject);

					SystemBase<BattleNavigationController>.Instance.SetActive(true);
					SystemBase<BattleNavigationController>.Instance.AddMessage("E_APPEAR", gameObject);

					LocationEntityBase<QuestMainMenu>.getInstance().isNotChange = false;

					FieldInterface.getInstance().PressUpForcing();
					GaugeController.ChangeSizeOfHPGauge();
					// Set only when the camera sequence reports completion through this callback,
					// not when it starts.
					is_hpgauge_set_end = true;
				};
				APEvent_QuestMainMenu.Event_KeyEnemy_CameraWork(this, callback);
				
				// Leaves the loop and ends the coroutine, so the sequence starts no more than once
				// per run.
				break;
			}
		}

	}


	//	キャラクターのメッシュ要素 OFF 
	public void ChangeHideStatus(bool is_active , bool is_system = false)
	{
		// With is_system false, dead or inactive characters are skipped; system callers pass true
		// to force the change anyway.
		if(!is_system)
		{
			if( m_GaugeController.isAlive() == false ) return;
			if( gameObject.activeSelf == false ) return;
		}
		
		foreach( Renderer it in m_renderers ) it.enabled = is_active;
		
		if( m_weapon_transform != null ){ m_weapon_transform.gameObject.SetActive(is_active); }
		
		// Passes true so status-abnormal effects are toggled along with the rest of the character.
		ChangeEffectHideStatus( is_active, true );
		ChangeGaugeHideStatus( is_active );
		ChangeShadowHideStatus( is_active );
	}


	//	キャラクターのエフェクト要素 OFF 
	public void ChangeEffectHideStatus( bool is_active, bool is_abnormal_controll = true)
	{
		var eftObj = member_info_effect;
		
		if( eftObj != null ) eftObj.SetActive(is_active);

		if(mStatusUpEft != null) mStatusUpEft.SetActive(is_active);

		// Callers passing false leave the per-abnormal effects in mSelfAbnormalEffects as they
		// are.
		if(is_abnormal_controll == true)
		{
			if(mSelfAbnormalEffects.Count > 0)
			{
				foreach(var obj in mSelfAbnormalEffects.Values)
				{
					obj.SetActive(is_active);
				}
			}
		}
		
		ChangeAllowHideStatus(is_active);
		
		// The range collider is drawn only for weapon attack types other than WALL and NONE.
		if(!mWeaponAtkType.Equals(eWeaponAtkType.WALL) &&
		   !mWeaponAtkType.Equals(eWeaponAtkType.NONE))
		{
			if (JudgeRangeCollider != null)
			{
				JudgeRangeCollider.renderer.enabled = is_active;
			}
		}
	}
	
	//	キャラクターの影要素 OFF 
	public void ChangeShadowHideStatus(bool is_active)
	{
		// Toggles the shadow effect object if there is one.
		var eftObj = shadow_effect;
		
		if( null != eftObj ) eftObj.SetActive(is_active);
	}
	
	//	キャラクターのゲージ要素 OFF 
	public void ChangeGaugeHideStatus(bool is_active)
	{
		// Does nothing for a missing or inactive gauge, so an inactive gauge keeps its current
		// scale.
		if( hp_gauge == null ){ return; }
		if( hp_gauge.activeSelf == false ){ return; }
		
		Vector3 scale = hp_gauge.transform.localScale;

		if(is_active)
		{
			// Hiding zeroes only x and y and keeps z, so z stores the shown size: a gauge at (1.2,
			// 1.2, 1.2) hides to (0, 0, 1.2) and shows again at (1.2, 1.2, 1.2).
			scale.x = hp_gauge.transform.localScale.z;
			scale.y = hp_gauge.transform.localScale.z;
		}
		else
		{
			scale.x = 0.0f;
			scale.y = 0.0f;
		}
		
		hp_gauge.transform.localScale = scale;
	}
	
	/// <summary>
	/// Updates the skill cool time.
	/// </summary>
	public void UpdateSkillCoolTime()
	{
		// Enemies do not accumulate cool time.
		if( ObjectEnemy.IsMatchType( gameObject ) ) return;
		// Counting stops once the limit is reached, so the last step can overshoot: with a limit
		// of 3.0, 2.95 plus a 0.1 delta ends at 3.05.
		if( m_skill_cool_time >= m_set_cooling_time ) return;
		
		m_skill_cool_time += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
	}
	
	/// <summary>
	/// Clears the skill cool time.
	/// </summary>
	private void ClearSkillCoolTime()
	{
		m_skill_cool_time = 0.0f;
	}
	
	//	アビリティアップデート
	public void UpdateAbility()
	{
		// Order matters: new entries are applied and marked active first, then active timed
		// entries count down, then the per-tick pass runs over what remains.
		UpdateAbilityStartSelfEffective();
		UpdateAbilityKeepTimeSelfEffective();
		CheckExecAbilitySelfEffective();
	}
	//	有効なアビリティを取得
	public ABILITY GetEffectiveAbility(AbilityDefine.eType CheckType)
	{
		// Returns the first effective ability of the type, or null when none is held.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == CheckType)
				return Ability;
		}
		return null;
	}
	//	有効なアビリティを取得
	public ABILITY GetEffectiveAbility(string CheckHashCode)
	{
		// HashCode is the GUID given in AddAbility, so this finds effects that came from one
		// particular owned ability.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.HashCode.Equals(CheckHashCode))
				return Ability;
		}
		return null;
	}
	//	アビリティバリア(状態異常) を持っているか
	public bool IsBarrierAbnormal(AbnormalStatusDefine.eType CheckType)
	{
		// True if any held BARRIER_ABNORMAL effect names this abnormal type; other ability types
		// are ignored.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.BARRIER_ABNORMAL)
			{
				if(Ability.Abnormal == CheckType)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	//	アビリティ追加チェック
	public void CheckAddAbility(AbilityDefine.eType Type)
	{
		// Scans owned abilities, not effective ones, and adds a matching one to this character
		// only (not to its TargetChar list).
		foreach(var Ability in mAbilityList)
		{
			if(Ability.Type != Type)
				continue;

			// STATUS_UP_LOWHP is added only while current HP is at or below the threshold computed
			// from HPValue and HPValueHandling against max HP, and only if no effect with the same
			// HashCode is held; the duplicate check relies on the clone keeping that HashCode.
			if(Type == AbilityDefine.eType.STATUS_UP_LOWHP)
			{
				//	すでに付与しているアビリティ解放済みだとだめ
				if(GetEffectiveAbility(Ability.HashCode) != null)
					continue;
		
				float fValue = BattleDefine.CalcAddParam(this, Ability.HPValueHandling, GaugeController.getHitpointIns().MaxValue, Ability.HPValue);

				//	体力の条件を満たしていたら。
				if(GaugeController.getHitpointIns().Value <= fValue)
				{
					AddEffectiveAbility(Ability);
				}
			}
			else if(Type == AbilityDefine.eType.STORMATK_SHORTEN)
			{
				//	すでに付与しているアビリティ解放済みだとだめ
				if(GetEffectiveAbility(Ability.HashCode) != null)
					continue;
				
				// STORMATK_SHORTEN is added whenever it is not already held, with no HP condition.
				AddEffectiveAbility(Ability);
			}
		}
	}
	//	アビリティ解放チェック 
	public void CheckClearAbility(AbilityDefine.eType Type)
	{
		// Index loop instead of foreach because ForceEndAbilitySpecify removes entries from the
		// list being walked.
		if(mSelfEffectiveAbilityList.Count <= 0)
			return;

		int i = 0;
		while(i < mSelfEffectiveAbilityList.Count) 
		{
			ABILITY Ability = mSelfEffectiveAbilityList[i];
			
			if(Ability.Type != Type)
			{
				++i;
				continue;
			}

			if(Type == AbilityDefine.eType.STATUS_UP_LOWHP)
			{
				float fValue = BattleDefine.CalcAddParam(this, Ability.HPValueHandling, GaugeController.getHitpointIns().MaxValue, Ability.HPValue);

				//	体力の条件を満たしていなかったら
				if(GaugeController.getHitpointIns().Value > fValue)
				{
					// Removal shifts the next entry into index i, so the loop continues without
					// incrementing.
					ForceEndAbilitySpecify(Ability.HashCode);
					continue;
				}
			}
			else if(Type == AbilityDefine.eType.STORMATK_SHORTEN)
			{
				// A held STORMATK_SHORTEN is always removed when this check runs for that type.
				ForceEndAbilitySpecify(Ability.HashCode);
				continue;
			}

			++i;
		}
	}
	//	アビリティ 状態アップチェック
	public void CheckStatusUpAbility(AbilityDefine.eType CheckType)
	{
		// Applies the status-up to every held effect of the type once per call.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type != CheckType)
				continue;
		
			//	制限回数に達していないか
			if(Ability.LimitCountMax >= 0)
			{
				if(Ability.LimitCount >= Ability.LimitCountMax)
					continue;
			}

			AddParamStatusUp(Ability);

			if(Ability.LimitCountMax >= 0)
			{
				++Ability.LimitCount;
			}
		}
	}
	
	//	ウェーブ開始時の状態変化アビリティチェック
	public void CheckStatusUpWaveStartAbility()
	{
		foreach(var Ability in mAbilityList)
		{
			AbilityDefine.eType Type = Ability.Type;
			
			if(Type != AbilityDefine.eType.STATUS_UP_WAVE_START)
				continue;

			ExecAbility(Ability);
		}
	}
	
	//	アビリティ 回復チェック
	public void CheckCureAbility(AbilityDefine.eType CheckType)
	{
		// Heals for each held effect of the type that is still under its use limit, which is
		// counted the same way as in CheckStatusUpAbility.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type != CheckType)
				continue;

			//	制限回数に達していないか
			if(Ability.LimitCountMax >= 0)
			{
				if(Ability.LimitCount >= Ability.LimitCountMax)
					continue;
			}

			//体力の条件チェック
			if(Ability.Type == AbilityDefine.eType.CURE_LOWHP)
			{
				// CURE_LOWHP uses ValueHandling and Value01 for its HP threshold (not HPValue) and
				// is skipped while current HP is above that threshold.
				float fValue = BattleDefine.CalcAddParam(this , Ability.ValueHandling , GaugeController.getHitpointIns().MaxValue , Ability.Value01 );
				if(fValue < GaugeController.getHitpointIns().Value)
					continue;
			}

			// HPValue was already turned into an amount by AddEffectiveAbility for the cure types;
			// the cast drops the fraction.
			GaugeController.Recovery((int)Ability.HPValue, true);
			CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
			
			if(Ability.LimitCountMax >= 0)
			{
				++Ability.LimitCount;
			}
		}
	}
	//	アビリティ 状態異常チェック
	public void CheckAddAbnormalAbility(CharacterCore TargetChar)
	{
		// Each held ADD_ABNORMAL effect attempts its own abnormal on the target; Value01 to
		// Value04 map in order to keep time, percentage (truncated), and the two values.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.ADD_ABNORMAL)
			{
				ADD_ABNORMAL_STATUS param = new ADD_ABNORMAL_STATUS();
				param.Type         = Ability.Abnormal;
				param.KeepTime     = Ability.Value01;
				param.Percentage   = (int)Ability.Value02;
				param.Value01      = Ability.Value03;
				param.Value02      = Ability.Value04;
				param.ValueHandling= Ability.ValueHandling;

				TargetChar.AddAbnormalStatus(param);
			}
		}
	}
	//	アビリティ 吸収攻撃チェック
	public void CheckDrainAttackAbility(float damage)
	{
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.DRAIN_ATTACK)
			{
				//	発動率チェック
				int fProbability = UnityEngine.Random.Range(1 , 100);
				if((int)Ability.Value01 < fProbability)
				{
					Debug.Log("DrainAttack : lottery out {0} / {1} -------------------------------------------------------", Ability.Value01 , fProbability);
					continue;
				}
								
				// The amount healed is derived from the damage dealt, using Value02 and
				// ValueHandling.
				float fValue = BattleDefine.CalcAddParam(this , Ability.ValueHandling , damage , Ability.Value02 );
				GaugeController.Recovery((int)fValue , true);

				CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
			}
		}
	}
	//	アビリティスペシャルゲージの上昇数アップ
	public void CheckSPGaugeHitCountUpAbility()
	{
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.SPGAUGE_HITCOUNTUP)
			{
				// Value03 is used as a hit counter here: with Value01 5, the fifth hit adds
				// Value02 to the storm gauge and the counter resets to 0.
				Ability.Value03 += 1.0f;

				if(Ability.Value03 >= Ability.Value01)
				{
					SystemBase<StormGaugeController>.Instance.AddGauge((int)Ability.Value02);

					CreateChangeStatusEft("body", "eff_cm_0303_00", "EFT_once");

					Ability.Value03 = 0.0f;
				}
			}
		}
	}
	//	アビリティ 固定ダメージ値アップチェック
	public int CheckFixBatteryDmgUpAbility(bool isNotPush, float Damage)
	{
		// Returns the value from the first FIX_BATTERY_DMGUP effect only when isNotPush is true;
		// otherwise, or when none is held, returns 0.
		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.FIX_BATTERY_DMGUP)
			{
				if(isNotPush)
				{
					return (int)BattleDefine.CalcAddParam(this , Ability.ValueHandling , Damage , Ability.Value01 );
				}
			}
		}
		return 0;
	}
	//	特定種族に対してのやられ 被ダメージ ダウン
	public float GetAbilityUnitTypeDmgDownRate(BattleDefine.UNIT_TYPE AtkType)
	{
		// 1.0 means no reduction. Rates are not combined: a later matching effect overwrites an
		// earlier one, so the last match in list order wins.
		float fGetDwonRate = 1.0f;

		foreach(var Ability in mSelfEffectiveAbilityList)
		{
			if(Ability.Type == AbilityDefine.eType.UNITTYPE_DMGDOWN)
			{
				foreach(var unit in Ability.UnitType)
				{
					if(unit == AtkType)
					{
						fGetDwonRate = Ability.Value01;
					}
				}
			}
		}

		return fGetDwonRate;
	}

	private void AddAbility(string AbilityIndex)
	{
		// Does nothing when no setting exists for the index.
		AbilitySetting AbilSetting = LoadJsons_AbilitySetting.Get(AbilityIndex);
		
		if (AbilSetting != null)
		{
			ABILITY Ability = new ABILITY();
			
			Ability.Name					= AbilSetting.name;
			// Enum.Parse throws if the setting's text does not name an enum member; empty optional
			// fields fall back to NONE instead.
			Ability.Type					= (AbilityDefine.eType)System.Enum.Parse(typeof(AbilityDefine.eType), AbilSetting.type);
			Ability.Text					= AbilSetting.explain_text;
			Ability.KeepTimeMax				= AbilSetting.keeptime;
			Ability.TargetChar				= string.IsNullOrEmpty(AbilSetting.target_char) ? (AbilityDefine.eTargetChar.NONE) :
				(AbilityDefine.eTargetChar)System.Enum.Parse(typeof(AbilityDefine.eTargetChar), AbilSetting.target_char);
			Ability.Value01					= AbilSetting.value_1;
			Ability.Value02					= AbilSetting.value_2;
			Ability.Value03					= AbilSetting.value_3;
			Ability.Value04					= AbilSetting.value_4;
			Ability.Value05					= AbilSetting.value_5;
			Ability.ValueHandling			= string.IsNullOrEmpty(AbilSetting.value_handling) ? (BattleDefine.eValueHandling.NONE) :
				(BattleDefine.eValueHandling)System.Enum.Parse(typeof(BattleDefine.eValueHandling), AbilSetting.value_handling);
			// The owner's name identifies who granted the effect; ForceEndAbility uses it to find
			// these effects on every character.
			Ability.AddChrName				= name;
			Ability.Abnormal				= string.IsNullOrEmpty(AbilSetting.abnormal) ? (AbnormalStatusDefine.eType.NONE) :
				(AbnormalStatusDefine.eType)System.Enum.Parse(typeof(AbnormalStatusDefine.eType), AbilSetting.abnormal);
			// An empty list field gives a single NONE entry, so StatusUpList and UnitType are not
			// left empty.
			if(string.IsNullOrEmpty(AbilSetting.status_up_list))
			{
				Ability.StatusUpList.Add(AbilityDefine.eStatusUpType.NONE);
			}
			else
			{
				string [] StatusUpLists = AbilSetting.status_up_list.Split(',');
				foreach(var list in StatusUpLists)
				{
					Ability.StatusUpList.Add((AbilityDefine.eStatusUpType)System.Enum.Parse(typeof(AbilityDefine.eStatusUpType), list));
				}
			}
			Ability.HPValue					= AbilSetting.hp_value;
			Ability.HPValueHandling			= string.IsNullOrEmpty(AbilSetting.hp_value_handling) ? (BattleDefine.eValueHandling.NONE) :
				(BattleDefine.eValueHandling)System.Enum.Parse(typeof(BattleDefine.eValueHandling), AbilSetting.hp_value_handling);
			// A new GUID per owned ability, kept by its effective clones, is what
			// GetEffectiveAbility and ForceEndAbilitySpecify match on.
			Ability.HashCode				= System.Guid.NewGuid().ToString();
			Ability.LimitCountMax			= AbilSetting.limit_count;
			
			if(string.IsNullOrEmpty(AbilSetting.unit_type))
			{
				Ability.UnitType.Add(BattleDefine.UNIT_TYPE.NONE);
			}
			else
			{
				string [] UnitTypes = AbilSetting.unit_type.Split(',');
				foreach(var list in UnitTypes)
				{
					Ability.UnitType.Add((BattleDefine.UNIT_TYPE)System.Enum.Parse(typeof(BattleDefine.UNIT_TYPE), list));
				}
			}

			mAbilityList.Add(Ability);
		}
	}
	//	アビリティ 有効したアビリティ 放置系 初回再生
	private void UpdateAbilityStartSelfEffective()
	{
		if(mSelfEffectiveAbilityList.Count <= 0)
			return;
		
		int i = 0;
		while(i < mSelfEffectiveAbilityList.Count) 
		{
			ABILITY Ability = mSelfEffectiveAbilityList[i];
			
			// IsActive false marks an entry added since the last tick; each entry gets its
			// one-time effect here only once.
			if(Ability.IsActive)
			{
				++i;
				continue;
			}
			
			switch(Ability.Type)
			{
			case AbilityDefine.eType.BARRIER_ABNORMAL:
				CreateChangeStatusEft("body", "eff_cm_0310_00", "EFT_once");
				break;
			case AbilityDefine.eType.ADD_ABNORMAL:
				break;
			case AbilityDefine.eType.SPGAUGE_STARTUP:
				SystemBase<StormGaugeController>.Instance.AddGauge((int)Ability.Value01);
				break;
			case AbilityDefine.eType.SPGAUGE_HITCOUNTUP:
				break;
			case AbilityDefine.eType.SPGAUGE_COSTDOWN:
				// Cost reduction and critical increase change the settings directly and are not
				// undone by EndEffectiveAbility.
				skill_setting.skill_cost -= (int)Ability.Value01;
				break;
			case AbilityDefine.eType.DRAIN_ATTACK:
				break;
			case AbilityDefine.eType.CRITICAL_UP:
				character_setting.st_critical += (int)Ability.Value01;
				break;
			case AbilityDefine.eType.GET_COIN_UP:
				break;
			case AbilityDefine.eType.STORMATK_SHORTEN:
				break;
			case AbilityDefine.eType.STATUS_UP_LOWHP:
				//	状態変化
				AddParamStatusUp(Ability);
				break;
			case AbilityDefine.eType.STATUS_UP_WAVE_START:
				//	状態変化
				AddParamStatusUp(Ability);
				
				//	ウェーブ開始から継続設定
				Ability.KeepTime = Ability.KeepTimeMax;
				break;
			default:
				break;
			}
			
			Ability.IsActive = true;
			// A KeepTime of -1 marks a one-shot: its effect has just been applied, so it is ended
			// and removed at once and the index stays put.
			if((int)Ability.KeepTime == -1)
			{
				EndEffectiveAbility(Ability);
				mSelfEffectiveAbilityList.RemoveAt(i);
				Debug.Log("UseOnceEnd EffectiveAbility : {0} ----------------------------------------", Ability.Type);
			}
			else
			{
				++i;
			}
		}
	}
	//	アビリティ 有効したアビリティ 時間制御系 終了チェック
	private void UpdateAbilityKeepTimeSelfEffective()
	{
		if(mSelfEffectiveAbilityList.Count <= 0)
			return;
		
		int i = 0;
		while(i < mSelfEffectiveAbilityList.Count) 
		{
			ABILITY Ability = mSelfEffectiveAbilityList[i];
			
			if(Ability.IsActive == false)
			{
				++i;
				continue;
			}
			
			// Entries with KeepTime at or below zero are never counted down, so they stay until
			// something forces them off; a one-shot -1 has already been removed by the start pass.
			if(Ability.KeepTime <= 0.0f)
			{
				++i;
				continue;
			}
			
			Ability.KeepTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			// For example, KeepTime 0.05 with a 0.1 delta becomes -0.05, and the entry is ended
			// and removed in this same tick.
			if(Ability.KeepTime <= 0.0f)
			{
				EndEffectiveAbility(Ability);
				mSelfEffectiveAbilityList.RemoveAt(i);
				Debug.Log("End EffectiveAbility : {0} ----------------------------------------", Ability.Type);
			}
			else
			{
				++i;
			}
		}
	}
	//	アビリティ 有効したアビリティ 放置系 アビリティ実行部分
	private void CheckExecAbilitySelfEffective()
	{
		if(mSelfEffectiveAbilityList.Count <= 0)
			return;
		
		int i = 0;
		while(i < mSelfEffectiveAbilityList.Count) 
		{
			ABILITY Ability = mSelfEffectiveAbilityList[i];
			
			if(Ability.IsActive == false)
			{
				++i;
				continue;
			}

			// No ability type does anything in this pass yet; each active entry is simply passed
			// over.
			switch(Ability.Type)
			{
			case AbilityDefine.eType.BARRIER_ABNORMAL:
				break;
			case AbilityDefine.eType.ADD_ABNORMAL:
				break;
			case AbilityDefine.eType.SPGAUGE_STARTUP:
				break;
			case AbilityDefine.eType.SPGAUGE_HITCOUNTUP:
				break;
			case AbilityDefine.eType.SPGAUGE_COSTDOWN:
				break;
			case AbilityDefine.eType.DRAIN_ATTACK:
				break;
			case AbilityDefine.eType.CRITICAL_UP:
				break;
			case AbilityDefine.eType.GET_COIN_UP:
				break;
			case AbilityDefine.eType.STORMATK_SHORTEN:
				break;
			case AbilityDefine.eType.STATUS_UP_LOWHP:
				break;
			case AbilityDefine.eType.STATUS_UP_WAVE_START:
				break;
			default:
				break;
			}

			++i;
		}
	}
	//	アビリティ 有効したアビリティ 強制終了
	public void ForceEndAbility()
	{
		// Removes, from every character, the effects granted by this character (matched by
		// AddChrName), and calls EndEffectiveAbility on the holder so the holder's own stats are
		// restored.
		if(ObjectCharacterBase.GetAllList() != null)
		{
			foreach(var Character in ObjectCharacterBase.GetAllList())
			{
				CharacterCore Core = ObjectCharacterTemp.GetTemp<CharacterCore>(Character);

				if(Core.mSelfEffectiveAbilityList.Count <= 0)
					continue;
				
				int i = 0;
				while(i < Core.mSelfEffectiveAbilityList.Count) 
				{
					ABILITY Ability = Core.mSelfEffectiveAbilityList[i];
					
					if(Ability.AddChrName == name)
					{
						Debug.Log("ForceEnd ComboSkill : {0} {1} ----------------------------------------", Core.name, Ability.Name);
						Core.EndEffectiveAbility(Ability);
						Core.mSelfEffectiveAbilityList.RemoveAt(i);
					}
					else
					{
						++i;
					}
				}
			}
		}
	}
	//	アビリティ 有効したアビリティ 指定アビリティ
	public void ForceEndAbilitySpecify(string CheckHashCode)
	{
		// Ends and removes every entry with the hash, not just the first.
		if(mSelfEffectiveAbilityList.Count <= 0)
			return;
		
		int i = 0;
		while(i < mSelfEffectiveAbilityList.Count) 
		{
			if(mSelfEffectiveAbilityList[i].HashCode.Equals(CheckHashCode))
			{
				Debug.Log("ForceEnd AbilityType : {0} ----------------------------------------", mSelfEffectiveAbilityList[i].Type);
				EndEffectiveAbility(mSelfEffectiveAbilityList[i]);
				mSelfEffectiveAbilityList.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}
	//	アビリティ 有効なアビリティリストに追加
	public void AddEffectiveAbility(ABILITY Ability, bool isConvertParam = true)
	{
		// Works on the object returned by Clone so that the conversions below and later counters
		// are set on the stored entry.
		ABILITY NewAbility = Ability.Clone();

		if(isConvertParam)
		{
			switch(NewAbility.Type)
			{
			//	状態変化
			case AbilityDefine.eType.STATUS_UP_LOWHP:
			case AbilityDefine.eType.STATUS_UP_PLAYER_DEAD:
			case AbilityDefine.eType.STATUS_UP_NEXT_WAVE:
			case AbilityDefine.eType.STATUS_UP_ENEMY_KILL:
			case AbilityDefine.eType.STATUS_UP_WAVE_START:
			case AbilityDefine.eType.STATUS_UP_TEAM_LAST:
				// Status-up types have their values converted by ConvertAbilityAddStatusParam
				// before they are stored.
				ConvertAbilityAddStatusParam(ref NewAbility);
				break;

			//	回復
			case AbilityDefine.eType.CURE_LOWHP:
			case AbilityDefine.eType.CURE_NEXT_WAVE:
			case AbilityDefine.eType.CURE_ENEMY_KILL:
				// Cure types turn HPValue into an amount against max HP once, when the effect is
				// added, so later max-HP changes do not alter it.
				NewAbility.HPValue = BattleDefine.CalcAddParam(this, NewAbility.HPValueHandling, GaugeController.getHitpointIns().MaxValue, NewAbility.HPValue);
				break;
			
			default:
				break;
			}
		}

		mSelfEffectiveAbilityList.Add(NewAbility);
	}
	//	アビリティ 開始アビリティ実行
	public void ExecStartUpAbility()
	{
		// STATUS_UP_LOWHP is not in this list; it is added later by CheckAddAbility when the HP
		// condition is met.
		foreach(var Ability in mAbilityList)
		{
			switch(Ability.Type)
			{
			case AbilityDefine.eType.STATUS_UP_PLAYER_DEAD:	//	プレイヤー死亡時 特定の対象 状態変化
			case AbilityDefine.eType.STATUS_UP_NEXT_WAVE:	//	自身以外のプレイヤー死亡時自分のみ 状態変化
			case AbilityDefine.eType.STATUS_UP_ENEMY_KILL:	//	敵キル時、特定の対象が状態を変化
			case AbilityDefine.eType.STATUS_UP_WAVE_START:	//	ウェーブ開始時に状態変化
			case AbilityDefine.eType.STATUS_UP_TEAM_LAST:	//	最後の一人になったらHP回復 自身以外が倒れたら 状態変化

			case AbilityDefine.eType.CURE_LOWHP:			//	自身が規定以下の体力になったら、HP回復
			case AbilityDefine.eType.CURE_NEXT_WAVE:		//	自身以外のプレイヤー死亡時 HP回復
			case AbilityDefine.eType.CURE_ENEMY_KILL:		//	敵キル時、HP回復

			case AbilityDefine.eType.BARRIER_ABNORMAL:		//	状態異常を受けない
			case AbilityDefine.eType.ADD_ABNORMAL:			//	状態異常を付与

			case AbilityDefine.eType.SPGAUGE_STARTUP:		//	ストームゲージ初期ゲージ付与
			case AbilityDefine.eType.SPGAUGE_HITCOUNTUP:	//	攻撃回数に応じてストームゲージを得る確率が上がる
			case AbilityDefine.eType.SPGAUGE_COSTDOWN:		//	ストームゲージ消費量減少
			case AbilityDefine.eType.DRAIN_ATTACK:			//	与えたダメージに応じてHPを回復
			case AbilityDefine.eType.CRITICAL_UP:			//	特定の敵に対するクリティカル率上昇
			case AbilityDefine.eType.GET_COIN_UP:			//	敵倒した時のコインゲット率上昇
			case AbilityDefine.eType.STORMATK_SHORTEN:		//	通常必殺技の技発生が速くなる

			case AbilityDefine.eType.BARRIER_AROUND_AURA:	//	範囲城壁
			case AbilityDefine.eType.FIX_BATTERY_DMGUP:		//	バテリーレベル最大時の必殺技の威力固定パワー変動値
			case AbilityDefine.eType.UNITTYPE_DMGDOWN:		//	特定の種族からの被ダメージをダウンさせること
				ExecAbility(Ability);
				break;

			default:
				break;
			}
		}
	}
	//	アビリティ 対象者へ効果付与
	private void ExecAbility(ABILITY Ability)
	{
		// A target kind other than SELF or ALL gives an empty list, and then nothing is added.
		List<CharacterCore> TargetCharList = GetAbilityTargetCharList(Ability);

		foreach(var TargetChar in TargetCharList)
		{
			TargetChar.AddEffectiveAbility(Ability);
		}
	}
	//	アビリティ 効果解除
	private void EndEffectiveAbility(ABILITY Ability)
	{
		// Only the two status-up types have their stats reversed: each listed status subtracts one
		// application of its value, and DEF also copies the new defence into the gauge element.
		switch(Ability.Type)
		{
		case AbilityDefine.eType.STATUS_UP_LOWHP:
		case AbilityDefine.eType.STATUS_UP_WAVE_START:	//	ウェーブ開始時に状態変化
			foreach(var list in Ability.StatusUpList)
			{
				switch(list)
				{
				//	攻撃力
				case AbilityDefine.eStatusUpType.ATK:
					character_setting.mCryptAttack.Param -= (int)Ability.Value01;
					Ability.TotalAddValue01 -= (int)Ability.Value01;
					break;
				//	守備力
				case AbilityDefine.eStatusUpType.DEF:
					character_setting.mCryptDefence.Param -= (int)Ability.Value02;
					GaugeController.element.st_defence.Param = character_setting.mCryptDefence.Param;
					Ability.TotalAddValue02 -= (int)Ability.Value02;
					break;
				//	移動速度 
				case AbilityDefine.eStatusUpType.SPEED:
					character_setting.move_speed -= Ability.Value03;
					Ability.TotalAddValue03 -= Ability.Value03;
					break;
				//	範囲
				case AbilityDefine.eStatusUpType.ATK_RANGE:
					character_setting.attack_range_rate -= Ability.Value04;
					Ability.TotalAddValue04 -= Ability.Value04;
					break;
				case AbilityDefine.eStatusUpType.ATK_COOLTIME:
					character_setting.atk_cooltime -= Ability.Value05;
					Ability.TotalAddValue05 -= Ability.Value05;
					break;
				}
			}
			break;
		case AbilityDefine.eType.STORMATK_SHORTEN:
			break;
		default:
			break;
		}
	}
	//	アビリティ 効果を受けるキャラクターのリスト取得
	private List<CharacterCore> GetAbilityTargetCharList(ABILITY Ability)
	{
		List<CharacterCore> List = new List<CharacterCore>();

		switch(Ability.TargetChar)
		{
		case AbilityDefine.eTargetChar.SELF:
			List.Add(this);
			break;
		case AbilityDefine.eTargetChar.ALL:
			
			// ALL covers every player character from ObjectPlayer.GetCharacters(), including this
			// one if it is listed there.
			foreach(var Character in ObjectPlayer.GetCharacters())
			{
				CharacterCore Core = ObjectCharacterTemp.GetTemp<CharacterCore>(Character);
				List.Add(Core);
			}
			break;
		}
		return List;
	}
}
