/*
 * Sets up and runs an enemy's special skill patterns as part of CharacterCore. SetUpEnemyType
 * first adds an EnemyTimeInfo and, when charge sets exist, an EnemySkillSetup. It then turns each
 * EnemyProperty into an ENEMY_PARAM in mEnemySkillPatternTypeParamList, posting messages and
 * creating effects for auras and weak barriers. GetEnemySkillPattern, the per-update around-aura
 * check and the destruct coroutine all read that list by pattern type. The aura check gives
 * statuses to characters entering range and ends them when those characters leave, tracked by
 * mIsEnemyAroundAuraIn and mAroundAuraTargets.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Runs an enemy combo skill with m_is_skill set for the whole run: it plays the start effect,
    /// sound and preskill motion and waits the time AnimationPlay returns. Only then does it go
    /// idle and call ExecComboSkill. For a STATUS_UP skill it queues one message per ATK, DEF or
    /// SPEED entry and ignores any other entry. After a further 0.5 second pause it resets both the
    /// charge and attack timers before clearing m_is_skill.
    /// </summary>
    private IEnumerator ComboEnemySkillCoroutine()
    {
        m_is_skill = true;
        ParticleController.View(DecideJoint(gameObject, "body"), "eff_cm_0210_00", "EFT_once");
        SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_SkillStart.ToString(), null);
        float waitTime = AnimationPlay(motion_setting.preskill, true);
        yield return new WaitForSeconds(waitTime);
        PlayIdle();
        ExecComboSkill();
        if (mComboSkill.Type == ComboSkillDefine.eType.STATUS_UP)
        {
            foreach (var statusUp in mComboSkill.StatusUpList)
            {
                switch (statusUp)
                {
                    case ComboSkillDefine.eStatusUpType.ATK:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("E_STUP_ATK", gameObject);
                        break;
                    case ComboSkillDefine.eStatusUpType.DEF:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("E_STUP_DEF", gameObject);
                        break;
                    case ComboSkillDefine.eStatusUpType.SPEED:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("E_STUP_MOV", gameObject);
                        break;
                }
            }
        }
        yield return new WaitForSeconds(0.5f);
        ObjectCharacterTemp.GetTemp<EnemyTimeInfo>(gameObject).ChargeTimeInit();
        ObjectCharacterTemp.GetTemp<EnemyTimeInfo>(gameObject).AttackTimeInit();
        m_is_skill = false;
    }

    /// <summary>
    /// Converts one EnemyProperty into an ENEMY_PARAM and appends it. type and value_handling must
    /// be exact enum member names, since Enum.Parse throws on any other text.
    /// </summary>
    private void SetEnemyTypeParam(EnemyProperty Property)
    {
        var param = new ENEMY_PARAM();
        param.Type = (eEnemySkillPatternType)Enum.Parse(typeof(eEnemySkillPatternType), Property.type);
        param.Value01 = Property.value01;
        param.Value02 = Property.value02;
        param.ValueHandling = (BattleDefine.eValueHandling)Enum.Parse(typeof(BattleDefine.eValueHandling), Property.value_handling);
        // A null or empty aura list becomes a single NONE entry, so the list built here always has
        // at least one element.
        if (string.IsNullOrEmpty(Property.aura_type_list))
        {
            param.AuraTypeList.Add(eEnemyAuraType.NONE);
        }
        else
        {
            // "DMG,ATK" yields DMG then ATK; an empty item, as from a trailing comma, makes
            // Enum.Parse throw.
            string[] auraTypes = Property.aura_type_list.Split(new char[] { ',' });
            foreach (string auraType in auraTypes)
            {
                param.AuraTypeList.Add((eEnemyAuraType)Enum.Parse(typeof(eEnemyAuraType), auraType));
            }
        }
        param.AuraDmg = Property.aura_dmg;
        param.AuraAtk = Property.aura_atk;
        param.AuraDef = Property.aura_def;
        param.AuraSpd = Property.aura_spd;

        // Only DMG, ATK and DEF auras post a message; SPD and NONE post nothing here.
        foreach (var auraType in param.AuraTypeList)
        {
            switch (auraType)
            {
                case eEnemyAuraType.DMG:
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_AURA_DMG", gameObject);
                    break;
                case eEnemyAuraType.ATK:
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_AURA_ATK", gameObject);
                    break;
                case eEnemyAuraType.DEF:
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_AURA_DEF", gameObject);
                    break;
            }
        }
        // Duplicates are kept: GetEnemySkillPattern returns the first param of a type, while the
        // aura and destruct checks process every matching entry.
        mEnemySkillPatternTypeParamList.Add(param);
    }

    /// <summary>
    /// Time info is set up before the early return, so an EnemyTimeInfo is added even when the
    /// enemy has no properties.
    /// </summary>
    private void SetUpEnemyType()
    {
        SetUpEnemyTimeInfo();
        // With no properties the param list stays empty, so every later GetEnemySkillPattern call
        // returns null.
        if (m_character_setting.enemy_properties == null || m_character_setting.enemy_properties.Length <= 0)
        {
            return;
        }
        foreach (EnemyProperty property in m_character_setting.enemy_properties)
        {
            SetEnemyTypeParam(property);
        }
        // The enemy's own aura effect is created once here and kept in mAroundAuraEft, the same
        // field the aura check replaces on characters it reaches.
        if (GetEnemySkillPattern(eEnemySkillPatternType.AROUND_AURA) != null)
        {
            mAroundAuraEft = FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0960_00"), DecideJoint(gameObject, "body"));
        }
        if (GetEnemySkillPattern(eEnemySkillPatternType.WEAK_BARRIER) != null)
        {
            // The barrier effect and message depend on this enemy's own UnitType; any type outside
            // the five listed gets neither. The created effect object is not kept.
            switch (UnitType)
            {
                case BattleDefine.UNIT_TYPE.SHORT:
                    FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0950_00"), DecideJoint(gameObject, "body"));
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_BARR_ATK", gameObject);
                    break;
                case BattleDefine.UNIT_TYPE.MIDDLE:
                    FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0951_00"), DecideJoint(gameObject, "body"));
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_BARR_TQC", gameObject);
                    break;
                case BattleDefine.UNIT_TYPE.LONG:
                    FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0952_00"), DecideJoint(gameObject, "body"));
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_BARR_FGT", gameObject);
                    break;
                case BattleDefine.UNIT_TYPE.CURE:
                    FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0954_00"), DecideJoint(gameObject, "body"));
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_BARR_TNK", gameObject);
                    break;
                case BattleDefine.UNIT_TYPE.DEFENCE:
                    FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0953_00"), DecideJoint(gameObject, "body"));
                    SystemBase<BattleNavigationController>.Instance.AddMessage("E_BARR_SPT", gameObject);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds EnemyTimeInfo unconditionally and then reads only the first charge set, ignoring any
    /// others.
    /// </summary>
    private void SetUpEnemyTimeInfo()
    {
        EnemyTimeInfo timeInfo = gameObject.AddComponent<EnemyTimeInfo>();
        if (m_character_setting.enemy_charge_sets == null || m_character_setting.enemy_charge_sets.Length <= 0)
        {
            return;
        }
        EnemyChargeSet chargeSet = m_character_setting.enemy_charge_sets[0];
        string attackTypes = chargeSet.set_attack_types;
        string attackRates = chargeSet.set_attack_rates;
        // The skill list and charge timing are set only when both attack types and attack rates
        // are non-empty; otherwise set_time and use_charge_time are left unchanged.
        if (!string.IsNullOrEmpty(attackTypes) && !string.IsNullOrEmpty(attackRates))
        {
            gameObject.AddComponent<EnemySkillSetup>().SetUpSkillList(attackTypes, attackRates);
            timeInfo.set_time = chargeSet.set_time;
            timeInfo.use_charge_time = true;
        }
    }

    /// <summary>
    /// Linear search that returns the first param of the given type, or null when none matches; the
    /// Count check only short-cuts the empty case, which the loop already handles.
    /// </summary>
    public ENEMY_PARAM GetEnemySkillPattern(eEnemySkillPatternType Type)
    {
        if (mEnemySkillPatternTypeParamList.Count <= 0)
        {
            return null;
        }
        foreach (var param in mEnemySkillPatternTypeParamList)
        {
            if (Type == param.Type)
            {
                return param;
            }
        }
        return null;
    }

    /// <summary>
    /// Only the around-aura check runs from here; the destruct check is a separate coroutine and is
    /// not called by this method.
    /// </summary>
    private void UpdateEnemySkillPattern()
    {
        CheckEnemySkillPatternAroundAura();
    }

    // Characters this enemy's aura was applied to.
    private readonly HashSet<CharacterCore> mAroundAuraTargets = new HashSet<CharacterCore>();

    /// <summary>
    /// Waits 0.8 seconds, then, for each DESTRUCT param, deals the same direct damage to every
    /// character GetOverlapSphereCharacterInfo returns for Value02. It shows the destruct effect on
    /// this enemy once per such param.
    /// </summary>
    private IEnumerator CheckEnemySkillPatternDestruct()
    {
        // With no patterns the coroutine ends at once, without the 0.8 second wait.
        if (mEnemySkillPatternTypeParamList.Count <= 0)
        {
            yield break;
        }
        yield return new WaitForSeconds(0.8f);
        foreach (var Param in mEnemySkillPatternTypeParamList)
        {
            if (Param.Type != eEnemySkillPatternType.DESTRUCT) continue;

            List<HitInfos> HitInfoList = GetOverlapSphereCharacterInfo(Param.Value02, false);
            // The damage is CalcAddParam over the hit point gauge's MaxValue and Value01 under
            // ValueHandling; Mathf.RoundToInt rounds halves to even, so 12.5 gives 12 and 13.5
            // gives 14.
            int Damage = Mathf.RoundToInt(BattleDefine.CalcAddParam(this, Param.ValueHandling, GaugeController.getHitpointIns().MaxValue, Param.Value01));
            foreach (var HitInfo in HitInfoList)
            {
                ObjectCharacterTemp.GetTemp<CharacterCore>(HitInfo.obj).OnDirectDamage(Damage);
            }
            ParticleController.View(gameObject, "eff_cm_0460_00", "EFT_set");
        }
    }

    /// <summary>
    /// For each AROUND_AURA param, each character in range that is unmarked and not invincible gets
    /// one abnormal status per aura type the barrier does not block, plus a marker effect.
    /// Characters this enemy marked that are now out of range lose all four aura statuses.
    /// </summary>
    private void CheckEnemySkillPatternAroundAura()
    {
        if (mEnemySkillPatternTypeParamList.Count <= 0)
        {
            return;
        }
        foreach (var param in mEnemySkillPatternTypeParamList)
        {
            if (param.Type != eEnemySkillPatternType.AROUND_AURA) continue;

            List<HitInfos> hitInfoList = GetOverlapSphereCharacterInfo(param.Value02, false);
            foreach (var hitInfo in hitInfoList)
            {
                CharacterCore target = ObjectCharacterTemp.GetTemp<CharacterCore>(hitInfo.obj);
                // The flag makes statuses apply only on entry rather than every update, and it
                // also skips characters already marked by another aura enemy.
                if (target.mIsEnemyAroundAuraIn) continue;
                if (target.IsInvincible()) continue;

                bool isAdded = false;
                foreach (var auraType in param.AuraTypeList)
                {
                    ABILITY barrier = target.GetEffectiveAbility(AbilityDefine.eType.BARRIER_AROUND_AURA);
                    var status = new ADD_ABNORMAL_STATUS();
                    // KeepTime -2 and Percentage 100 go to AddAbnormalStatus as they are; the
                    // statuses end through ForceEndAbnormalStatus when the character leaves.
                    status.KeepTime = -2f;
                    status.Percentage = 100;
                    status.ValueHandling = param.ValueHandling;
                    status.AddChrName = name;
                    switch (auraType)
                    {
                        case eEnemyAuraType.DMG:
                            // continue moves on to the next aura type, so a blocked type adds no
                            // status and leaves isAdded unchanged. Barrier Value01 to Value04
                            // block DMG, ATK, DEF and SPD in that order.
                            if (barrier != null && barrier.Value01 > 0f) continue;
                            status.Type = AbnormalStatusDefine.eType.AURA_DMG;
                            status.Value01 = param.AuraDmg;
                            // Only DMG carries the pattern's Value01 as its second value; the
                            // other auras pass -1.
                            status.Value02 = param.Value01;
                            break;
                        case eEnemyAuraType.ATK:
                            if (barrier != null && barrier.Value02 > 0f) continue;
                            status.Type = AbnormalStatusDefine.eType.AURA_ATK;
                            status.Value01 = param.AuraAtk;
                            status.Value02 = -1f;
                            break;
                        case eEnemyAuraType.DEF:
                            if (barrier != null && barrier.Value03 > 0f) continue;
                            status.Type = AbnormalStatusDefine.eType.AURA_DEF;
                            status.Value01 = param.AuraDef;
                            status.Value02 = -1f;
                            break;
                        case eEnemyAuraType.SPD:
                            if (barrier != null && barrier.Value04 > 0f) continue;
                            status.Type = AbnormalStatusDefine.eType.AURA_SPD;
                            status.Value01 = param.AuraSpd;
                            status.Value02 = -1f;
                            break;
                    }
                    target.AddAbnormalStatus(status);
                    isAdded = true;
                }
                // The old marker is destroyed before a new one is made. eff_cm_0962_00 marks a
                // character that got at least one status; eff_cm_0961_00 marks one whose auras
                // were all blocked.
                Destroy(target.mAroundAuraEft);
                if (isAdded)
                {
                    target.mAroundAuraEft = FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0962_00"), DecideJoint(target.gameObject, "body"));
                }
                else
                {
                    target.mAroundAuraEft = FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0961_00"), DecideJoint(target.gameObject, "body"));
                }
                target.mIsEnemyAroundAuraIn = true;
                // The set records only characters this enemy marked, so the exit step below ends
                // statuses only for those.
                mAroundAuraTargets.Add(target);
            }

            // Player characters are treated as in range by name, so any character whose name
            // equals a hit object's name is left out of this list.
            var outOfRangeList = new List<GameObject>();
            foreach (GameObject chara in ObjectPlayer.GetCharacters())
            {
                outOfRangeList.Add(chara);
                foreach (var hitInfo in hitInfoList)
                {
                    if (chara.name.Equals(hitInfo.obj.name))
                    {
                        // A second name match does nothing, since List.Remove returns false once
                        // the item is gone.
                        outOfRangeList.Remove(chara);
                    }
                }
            }
            foreach (var chara in outOfRangeList)
            {
                CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(chara);
                // A character is released only if it is marked and this enemy's set held it;
                // HashSet.Remove tests for it and drops it in one step.
                if (!core.mIsEnemyAroundAuraIn || !mAroundAuraTargets.Remove(core)) continue;
                core.ForceEndAbnormalStatus(AbnormalStatusDefine.eType.AURA_DMG);
                core.ForceEndAbnormalStatus(AbnormalStatusDefine.eType.AURA_ATK);
                core.ForceEndAbnormalStatus(AbnormalStatusDefine.eType.AURA_DEF);
                core.ForceEndAbnormalStatus(AbnormalStatusDefine.eType.AURA_SPD);
                // Clearing the flag lets the character receive aura statuses again on its next
                // entry.
                core.mIsEnemyAroundAuraIn = false;
                Destroy(core.mAroundAuraEft);
            }
        }
    }

    /// <summary>
    /// Destroys the marker effect and clears the flag on each character currently in range of each
    /// AROUND_AURA param. It ends no statuses and leaves mAroundAuraTargets unchanged, so
    /// characters out of range keep their marker.
    /// </summary>
    public void ClearAroundAuraEft()
    {
        if (mEnemySkillPatternTypeParamList.Count <= 0)
        {
            return;
        }
        foreach (var param in mEnemySkillPatternTypeParamList)
        {
            if (param.Type != eEnemySkillPatternType.AROUND_AURA) continue;

            List<HitInfos> hitInfoList = GetOverlapSphereCharacterInfo(param.Value02, false);
            foreach (var hitInfo in hitInfoList)
            {
                CharacterCore target = ObjectCharacterTemp.GetTemp<CharacterCore>(hitInfo.obj);
                Destroy(target.mAroundAuraEft);
                target.mIsEnemyAroundAuraIn = false;
            }
        }
    }

    [Serializable]
    public class ABILITY
    //パッシブアビリティ //発動アビリティ
    {
        public AbilityDefine.eType Type = AbilityDefine.eType.NONE;  //アビリティ種類
        public BattleDefine.eValueHandling ValueHandling = BattleDefine.eValueHandling.NONE;//影響度計算方法
        public string Name = string.Empty;               //名前
        public string Text = string.Empty;               //説明テキスト
        public string AddChrName = string.Empty;         //効果付与したキャラ名
        public float KeepTime = 0f;                      //持続時間
        public int LimitCount = 0;                       //回数制限
        public float KeepTimeMax = 0f;                   //持続最大時間
        public List<AbilityDefine.eStatusUpType> StatusUpList = new List<AbilityDefine.eStatusUpType>();    //強化変動対象
        public float Value01 = 0f;                       //効果量1
        public float Value02 = 0f;                       //効果量2
        public float Value03 = 0f;                       //効果量3
        public float Value04 = 0f;                       //効果量4
        public float Value05 = 0f;                       //効果量5
        public AbilityDefine.eTargetChar TargetChar = AbilityDefine.eTargetChar.NONE;                      //対象キャラ
        public AbnormalStatusDefine.eType Abnormal;//AURAになる場合
        public List<BattleDefine.UNIT_TYPE> UnitType = new List<BattleDefine.UNIT_TYPE>();    //対象ユニットタイプ(スキルのみ)

        //Debug用
        public bool IsActive;
        public float Timer = 0f; //発動時からの経過時間。
        public BattleDefine.eValueHandling HPValueHandling = BattleDefine.eValueHandling.NONE;//影響度計算方法
        public float HPValue = 0;
        public string HashCode = string.Empty; //デバッグ用
        public int LimitCountMax = 0;//デバッグ用


        //重複同一アビリティ
        public float TotalAddValue01 = 0f; //重複同一アビリティ加算量
        public float TotalAddValue02 = 0f; //重複同一アビリティ加算量
        public float TotalAddValue03 = 0f; //重複同一アビリティ加算量
        public float TotalAddValue04 = 0f; //重複同一アビリティ加算量
        public float TotalAddValue05 = 0f; //重複同一アビリティ加算量

        /// <summary>
        /// Shallow copy: value fields are copied, but the StatusUpList and UnitType list objects
        /// are shared, so changing one copy's list changes the other's too.
        /// </summary>
        public ABILITY Clone()
        {
            return (ABILITY)MemberwiseClone();
        }
    }

    /// <summary>
    /// Describes a status to apply; the aura check fills one directly, while
    /// SetAddAbnormalStatusParam loads one from settings.
    /// </summary>
    [Serializable]
    public class ADD_ABNORMAL_STATUS
    {
        public AbnormalStatusDefine.eType Type;
        public float KeepTime;
        public int Percentage;
        public float Value01;
        public float Value02;
        public BattleDefine.eValueHandling ValueHandling = BattleDefine.eValueHandling.NONE;
        public string AddChrName = string.Empty;

        /// <summary>
        /// Fills every field from the setting found for SkillIndex and records AddObj's name. When
        /// no setting is found, all fields keep their values. Type and ValueHandling must be exact
        /// enum names or Enum.Parse throws.
        /// </summary>
        public void SetAddAbnormalStatusParam(GameObject AddObj, string SkillIndex)
        {
            AbnormalStatusSetting setting = LoadJsons_AbnormalStatusSetting.Get(SkillIndex);
            if (setting != null)
            {
                Type = (AbnormalStatusDefine.eType)Enum.Parse(typeof(AbnormalStatusDefine.eType), setting.Type);
                KeepTime = setting.KeepTime;
                Percentage = setting.Percentage;
                Value01 = setting.Value01;
                Value02 = setting.Value02;
                ValueHandling = (BattleDefine.eValueHandling)Enum.Parse(typeof(BattleDefine.eValueHandling), setting.ValueHandling);
                AddChrName = AddObj.name;
            }
        }
    }

    [Serializable]
    private class SELF_ABNORMAL_STATUS
    {
        public AbnormalStatusDefine.eType Type;
        public float KeepTime;
        public float Value01;
        public float Value02;
        public float DamageTime;
        public BattleDefine.eValueHandling ValueHandling = BattleDefine.eValueHandling.NONE;
        public string AddChrName = string.Empty;
    }

    [Serializable]
    public class animationState
    {
        public string m_anim_clip;
        public string m_anim_clip_old;
        public float m_anim_time;
        public float m_anim_speed;
        public float time;
        public float length;
    }

    [Serializable]
    public class COMBOSKILL
    {
        public float KeepTime;
        public BattleDefine.UNIT_TYPE EffectiveUnitType;
        public int UseCost;
        public float KeepTimeMax;
        public float Value01;
        public float Value02;
        public float Value03;
        public float Value04;
        public float Value05;
        public AbnormalStatusDefine.eType Abnormal;
        public bool IsActive;
        public string Name = string.Empty;
        public string Text = string.Empty;
        public ComboSkillDefine.eType Type = ComboSkillDefine.eType.NONE;
        public BattleDefine.eValueHandling ValueHandling = BattleDefine.eValueHandling.NONE;
        public string AddChrName = string.Empty;
        public List<ComboSkillDefine.eStatusUpType> StatusUpList = new List<ComboSkillDefine.eStatusUpType>();
        public ComboSkillDefine.eTargetChar TargetChar = ComboSkillDefine.eTargetChar.NONE;
        public List<BattleDefine.ELEMENT_TYPE> Element = new List<BattleDefine.ELEMENT_TYPE>();
        public List<BattleDefine.UNIT_TYPE> UnitType = new List<BattleDefine.UNIT_TYPE>();

        /// <summary>
        /// Shallow copy: StatusUpList, Element and UnitType stay shared between the original and
        /// the clone.
        /// </summary>
        public COMBOSKILL Clone()
        {
            return (COMBOSKILL)MemberwiseClone();
        }
    }

    /// <summary>
    /// Clone on this subclass still returns a COMBOSKILL reference, but MemberwiseClone copies the
    /// runtime type, TrgTime included.
    /// </summary>
    [Serializable]
    public class SELF_EFFECTIVE_COMBOSKILL : COMBOSKILL
    {
        public float TrgTime;
    }

    [Serializable]
    public class CHAR_BATTLE_DEBUG
    {
        public bool IsDead;
        public bool IsKeyEnemyCamerawork;
        public bool IsDying;
    }

    [Serializable]
    private class TapmovePositionContainer
    {
        public Vector3 pos;
    }

    [Serializable]
    public class DirectionObjectData
    {
        public bool isRelease;
        public Transform root;
        public Transform target;
        public Transform enemy;
        public GameObject targeteffect;
        public Vector3 direction;
        public float distance;
        public GameObject Allow_no_target;
        public GameObject Allow_on_target;
        public GaugeController enemy_gauge;

        /// <summary>
        /// Static, so one value is shared by every DirectionObjectData.
        /// </summary>
        public static float TapMoveLeavDistance = 1f;

        public Vector3 position
        {
            get
            {
                // Prefers the enemy's position; Unity's overloaded != also treats a destroyed
                // enemy transform as missing, and target must then be set.
                return enemy != null ? enemy.position : target.position;
            }
        }
    }

    [Serializable]
    public class TapMoveStatus
    {
        public float attack_call_distance;
        public Vector3 movepos;
        public bool is_attack_tagert;
        public Vector3 current_position;
        public bool canseled;
        public Action callback;
    }

    public class SELF_EFFECTIVE_COMBOSKILL_SAVEDATA
    {
        public float KeepTime;
        public float Value01;
        public float Value02;
        public float Value03;
        public float Value04;
        public float Value05;
        public BattleDefine.eValueHandling ValueHandling;
        public AbnormalStatusDefine.eType Abnormal;
        public ComboSkillDefine.eType Type = ComboSkillDefine.eType.NONE;
        public string AddChrName = string.Empty;
        /// <summary>
        /// Both arrays start empty rather than null.
        /// </summary>
        public ComboSkillDefine.eStatusUpType[] StatusUpList = new ComboSkillDefine.eStatusUpType[0];
        public BattleDefine.ELEMENT_TYPE[] Element = new BattleDefine.ELEMENT_TYPE[0];
    }

    #region combo enemyed_skill_process

    [Serializable]
    public class ENEMY_PARAM
    {
        public eEnemySkillPatternType Type = eEnemySkillPatternType.NONE;
        public float Value01;
        public float Value02;
        public BattleDefine.eValueHandling ValueHandling = BattleDefine.eValueHandling.NONE;
        public List<eEnemyAuraType> AuraTypeList = new List<eEnemyAuraType>();
        public float AuraDmg;
        public float AuraAtk;
        public float AuraDef;
        public float AuraSpd;
    }
    /// <summary>
    /// A value type, so each copy carries its own obj, position and distance; obj is what the aura
    /// and destruct checks resolve to a CharacterCore.
    /// </summary>
    struct HitInfos
    {
        public GameObject obj;
        public Vector3 position;
        public float distance;

    }
    #endregion

    /// <summary>
    /// NONE is -1, so DMG through SPD take the values 0 to 3.
    /// </summary>
    public enum eEnemyAuraType
    {
        NONE = -1,
        DMG,
        ATK,
        DEF,
        SPD,
    }

    /// <summary>
    /// DESTRUCT is 0 up to WEAK_BARRIER at 4; the setup and checks above act only on DESTRUCT,
    /// AROUND_AURA and WEAK_BARRIER.
    /// </summary>
    public enum eEnemySkillPatternType
    {
        NONE = -1,
        DESTRUCT,
        SUPER_ARMOR,
        DMG_REFLECT,
        AROUND_AURA,
        WEAK_BARRIER,
    }

    /// <summary>
    /// NONE is -1, so NEAR is 0.
    /// </summary>
    public enum eHomingType
    {
        NONE = -1,
        NEAR,
        WEAK_TYPE,
        LOW_HP,
    }

    /// <summary>
    /// NONE is -1, so LASER is 0.
    /// </summary>
    public enum eWeaponAtkType
    {
        NONE = -1,
        LASER,
        MISSILE,
        WALL,
    }

    private enum motionEventName
    {
        attackAnimStart,
        attackAnimStartHitview,
        attackEffectview,
        attackAnimEndHitview,
        attackAnimHit,
        attackAnimHitMinimum,
        attackAnimFinalize,
        attackSoundCall,
    }

    private enum playWaveStatus
    {
        ready,
        PlayWaveClear,
        PlayWaveStart,
    }

    private enum skillEventName
    {
        StartMotion,
        StartEffect,
        HitTimming,
        CallSound,
        CallHit,
        TransEvent,
        CallChangeWeapon,
        CommonHitTimming,
    }
}

/// <summary>
/// The state property reads and writes the serialized private _state with no checks, so the value
/// set from code is the one that gets saved.
/// </summary>
[Serializable]
public class NonControlStateTelegram
{
    public enum State
    {
        None,
        Wait,
        Contact,
        Attack,
        Damage,
    }
    public string name;
    [SerializeField] State _state;
    public State state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }
}
/// <summary>
/// Serializable crossfade tuning with defaults crossfadeLength 0.3, Time 0.02 and speed 0.1.
/// </summary>
[Serializable]
public class BattleAnimationCrossFade
{
    public float crossfadeLength = 0.3f;

    public float Time = 0.02f;

    public float speed = 0.1f;
}
