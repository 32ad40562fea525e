/*
 * Applies ability stat bonuses and timed abnormal statuses to a battle character and chooses the
 * animation clip it plays. Ability values are converted against original stats, then added to
 * m_character_setting with running totals kept for ResumeAbilityAddStatusParam. AddAbnormalStatus
 * rolls a chance, replaces any entry of the same type, spawns an effect, shifts stats via
 * ChangeParam and stores the entry in mSelfAbnormalStatus. UpdateAbnormalStatus ticks damage and
 * counts entries down each frame, and expiry or a forced end undoes them via
 * ClearAbnormalStatusEft and ChangeParamEnd. Animation requests write m_anim_clip, and AnimeUpdate
 * cross-fades only to a new, unblocked clip.
 */
using UnityEngine;
using ModelData;
using System.Collections;
using System.Collections.Generic;
using Master;
using System.Linq;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// キャラクター情報を追加する.
    /// </summary>
    void AddParamStatusUp(ABILITY Ability)
    {
        // For each stat type the ability lists, adds that type's value into the character's live
        // stat and into the ability's matching TotalAddValue, so repeated calls stack. ATK uses
        // Value01 and ATK_COOLTIME uses Value05, with the types between following in order. ATK
        // and DEF values are cast to int, which drops the fraction: a Value01 of 12.8 adds 12 to
        // attack and 12 to TotalAddValue01. Types without a case in the switch are ignored.
        foreach (AbilityDefine.eStatusUpType _type in Ability.StatusUpList)
        {
            switch (_type)
            {
                case AbilityDefine.eStatusUpType.ATK:

                    m_character_setting.mCryptAttack.Param += (int)Ability.Value01;
                    Ability.TotalAddValue01 += (int)Ability.Value01;
                    break;

                case AbilityDefine.eStatusUpType.DEF:

                    m_character_setting.mCryptDefence.Param += (int)Ability.Value02;
                    // The gauge keeps its own defence copy, so every change to the defence stat is
                    // mirrored into it, here and in the other defence branches of this file.
                    this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                    Ability.TotalAddValue02 += (int)Ability.Value02;
                    break;

                case AbilityDefine.eStatusUpType.SPEED:

                    m_character_setting.move_speed += Ability.Value03;
                    Ability.TotalAddValue03 += Ability.Value03;
                    break;

                case AbilityDefine.eStatusUpType.ATK_RANGE:

                    m_character_setting.attack_range_rate += Ability.Value04;
                    Ability.TotalAddValue04 += Ability.Value04;
                    break;

                case AbilityDefine.eStatusUpType.ATK_COOLTIME:

                    m_character_setting.atk_cooltime += Ability.Value05;
                    Ability.TotalAddValue05 += Ability.Value05;
                    break;
            }
        }
    }

    /// <summary>
    /// Rewrites each listed value in place with BattleDefine.CalcAddParam, measured against the
    /// character's original stat for that type (mOrgAttack, mOrgDefence, mOrgSpeed, mOrgAtkRange,
    /// mOrgAtkCoolTime) under the ability's ValueHandling. Because the result replaces the input,
    /// running it twice on the same ability converts an already converted value.
    /// </summary>
    void ConvertAbilityAddStatusParam(ref ABILITY Ability)
    {
        foreach (AbilityDefine.eStatusUpType _type in Ability.StatusUpList)
        {
            switch (_type)
            {
                case AbilityDefine.eStatusUpType.ATK:

                    Ability.Value01 = BattleDefine.CalcAddParam(this, Ability.ValueHandling, this.mOrgAttack, Ability.Value01);
                    break;

                case AbilityDefine.eStatusUpType.DEF:

                    Ability.Value02 = BattleDefine.CalcAddParam(this, Ability.ValueHandling, this.mOrgDefence, Ability.Value02);
                    break;

                case AbilityDefine.eStatusUpType.SPEED:

                    Ability.Value03 = BattleDefine.CalcAddParam(this, Ability.ValueHandling, this.mOrgSpeed, Ability.Value03);
                    break;

                case AbilityDefine.eStatusUpType.ATK_RANGE:

                    Ability.Value04 = BattleDefine.CalcAddParam(this, Ability.ValueHandling, this.mOrgAtkRange, Ability.Value04);
                    break;

                case AbilityDefine.eStatusUpType.ATK_COOLTIME:

                    Ability.Value05 = BattleDefine.CalcAddParam(this, Ability.ValueHandling, this.mOrgAtkCoolTime, Ability.Value05);
                    break;
            }
        }
    }

    /// <summary>
    /// Adds each effective ability's accumulated totals, not its single-step values, back onto the
    /// live stats, one stat type at a time. It adds rather than assigns, so the stats must hold
    /// values that exclude those totals beforehand or the bonuses count twice. An empty
    /// mSelfEffectiveAbilityList changes nothing.
    /// </summary>
    public void ResumeAbilityAddStatusParam()
    {
        foreach (ABILITY _ability in mSelfEffectiveAbilityList)
        {
            foreach (AbilityDefine.eStatusUpType _type in _ability.StatusUpList)
            {
                switch (_type)
                {
                    case AbilityDefine.eStatusUpType.ATK:

                        m_character_setting.mCryptAttack.Param += (int)_ability.TotalAddValue01;
                        break;

                    case AbilityDefine.eStatusUpType.DEF:

                        m_character_setting.mCryptDefence.Param += (int)_ability.TotalAddValue02;
                        this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                        break;

                    case AbilityDefine.eStatusUpType.SPEED:

                        m_character_setting.move_speed += _ability.TotalAddValue03;
                        break;

                    case AbilityDefine.eStatusUpType.ATK_RANGE:

                        m_character_setting.attack_range_rate += _ability.TotalAddValue04;
                        break;

                    case AbilityDefine.eStatusUpType.ATK_COOLTIME:

                        m_character_setting.atk_cooltime += _ability.TotalAddValue05;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 状態異常を追加.
    /// </summary>
    public void AddAbnormalStatus(ADD_ABNORMAL_STATUS AddAbnormal)
    {
        // Each early return leaves the character untouched, with no effect, stat change or
        // message. The null, NONE, zero-chance, pending-attack and barrier checks all run before
        // the random roll, so a blocked status never draws a number.
        if (AddAbnormal == null)
            return;

        // NONEは動かさない.
        if (AddAbnormal.Type == AbnormalStatusDefine.eType.NONE)
            return;

        //パーセンテージが0なら、抽選を行わない.
        if (AddAbnormal.Percentage == 0)
            return;


        // 攻撃が残っているなら、動かさない.
        if (!this.mWeaponAtkType.Equals(eWeaponAtkType.NONE))
            return;

        // Barrier実行中はステータス異常無効.
        if (IsBarrierAbnormal(AddAbnormal.Type))
            return;

        // 1 ～ 99の間で抽選する.
        int _lottery = UnityEngine.Random.Range(1, 100);
        // The int overload of Random.Range excludes its upper bound, so _lottery is 1 to 99 and
        // the status lands when Percentage is at least _lottery. Example: Percentage 30 lands on
        // draws 1 to 30, which is 30 of 99. A Percentage of 99 or more always lands, and a
        // negative one never does.
        if (AddAbnormal.Percentage < _lottery)
        {
            Debug.Log("AddAbnormalStatus : lottery out {0} / {1} -------------------------------------------------------", AddAbnormal.Percentage, _lottery);
            return;
        }

        // すでに状態異常ならばキャンセルして上書き.
        if (IsAbnormalStatus(AddAbnormal.Type))
        {
            // Force-ending first reverses the old entry's stat change and drops its effect and
            // dictionary key. The new entry therefore replaces the old one rather than stacking,
            // and CreateAbnormalStatusEft below can register a fresh effect for the type.
            ForceEndAbnormalStatus(AddAbnormal.Type);
        }

        // Combo skills that conflict with this status are cancelled before its stat change is
        // applied.
        ClearPairComboSkill(AddAbnormal.Type);

        // The new entry copies the incoming values, and DamageTime stays -1 for types that never
        // tick damage.
        SELF_ABNORMAL_STATUS _add_abnormal_statusstatus = new SELF_ABNORMAL_STATUS();
        _add_abnormal_statusstatus.Type = AddAbnormal.Type;
        _add_abnormal_statusstatus.KeepTime = AddAbnormal.KeepTime;
        _add_abnormal_statusstatus.Value01 = AddAbnormal.Value01;
        _add_abnormal_statusstatus.Value02 = AddAbnormal.Value02;
        _add_abnormal_statusstatus.ValueHandling = AddAbnormal.ValueHandling;
        _add_abnormal_statusstatus.DamageTime = -1;
        _add_abnormal_statusstatus.AddChrName = AddAbnormal.AddChrName;

        // Only FREEZE, POISON, SEAL, CURSE, PARALYSIS and FIRE spawn an effect, and aura types get
        // none.
        CreateAbnormalStatusEft(_add_abnormal_statusstatus.Type);

        switch (_add_abnormal_statusstatus.Type)
        {
            case AbnormalStatusDefine.eType.FREEZE: // 凍結（アニメーション停止）.

                // Pausing stores the current clip time. Clearing m_anim_clip_old makes the next
                // unblocked AnimeUpdate replay the requested clip instead of treating it as
                // already playing.
                this.AnimePause();
                m_anim_clip_old = null;
                break;

            case AbnormalStatusDefine.eType.POISON: // 毒（定期ダメージ）.
            case AbnormalStatusDefine.eType.FIRE:   // 炎（定期ダメージ）.
            case AbnormalStatusDefine.eType.AURA_DMG:   // 自身のオーラ状態のスキルによる定期ダメージ.
                // For damage-over-time types Value02 is the tick interval, so the first tick comes
                // Value02 seconds after the status lands. Value01 is the damage amount, converted
                // later against max hit points.
                _add_abnormal_statusstatus.DamageTime = _add_abnormal_statusstatus.Value02;
                break;

            case AbnormalStatusDefine.eType.CURSE:   // 呪い（攻撃↓）.
            case AbnormalStatusDefine.eType.AURA_ATK:   // 自身のオーラ状態のスキルによる攻撃ステータス変化.

                // Value01 is converted against the original attack and stored back before
                // ChangeParam, so ChangeParamEnd later subtracts exactly the amount that was
                // added.
                _add_abnormal_statusstatus.Value01 = BattleDefine.CalcAddParam(this, _add_abnormal_statusstatus.ValueHandling, this.mOrgAttack, _add_abnormal_statusstatus.Value01);
                ChangeParam(_add_abnormal_statusstatus);
                break;

            case AbnormalStatusDefine.eType.AURA_DEF:   // 自身のオーラ状態のスキルによる防御ステータス変化.

                _add_abnormal_statusstatus.Value01 = BattleDefine.CalcAddParam(this, _add_abnormal_statusstatus.ValueHandling, this.mOrgDefence, _add_abnormal_statusstatus.Value01);
                ChangeParam(_add_abnormal_statusstatus);
                break;

            case AbnormalStatusDefine.eType.PARALYSIS:  // 麻痺（行動↓ ← 移動速度,攻撃速度）.

                // Paralysis carries two changes that are applied and removed together. Value01 is
                // converted against the original speed and applied to move_speed, and Value02 is
                // converted against the original cooldown and applied to atk_cooltime.
                _add_abnormal_statusstatus.Value01 = BattleDefine.CalcAddParam(this, _add_abnormal_statusstatus.ValueHandling, this.mOrgSpeed, _add_abnormal_statusstatus.Value01);
                _add_abnormal_statusstatus.Value02 = BattleDefine.CalcAddParam(this, _add_abnormal_statusstatus.ValueHandling, this.mOrgAtkCoolTime, _add_abnormal_statusstatus.Value02);
                ChangeParam(_add_abnormal_statusstatus);
                break;

            case AbnormalStatusDefine.eType.AURA_SPD:   // 自身のオーラ状態のスキルによる速度ステータス変化.

                _add_abnormal_statusstatus.Value01 = BattleDefine.CalcAddParam(this, _add_abnormal_statusstatus.ValueHandling, this.mOrgSpeed, _add_abnormal_statusstatus.Value01);
                ChangeParam(_add_abnormal_statusstatus);
                break;
        }

        // The entry is recorded even for types with no stat change or no effect, such as SEAL or
        // AURA_DMG, so IsAbnormalStatus and the per-frame update still see it.
        mSelfAbnormalStatus.Add(_add_abnormal_statusstatus);

        // プレイヤーのキャラクターの場合メッセージを出す。
        if (ObjectPlayer.IsMatchType(this.gameObject) == true)
        {
            // Only the six types with a message start the abnormal-status guide coroutine, and
            // aura types show nothing to the player.
            bool _is_first_guide = false;

            switch (_add_abnormal_statusstatus.Type)
            {
                case AbnormalStatusDefine.eType.FREEZE:// "凍結攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_FRZ", this.gameObject);
                    _is_first_guide = true;
                    break;

                case AbnormalStatusDefine.eType.SEAL:// "封印攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_SEL", this.gameObject);
                    _is_first_guide = true;
                    break;

                case AbnormalStatusDefine.eType.POISON:// "毒攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_PSN", this.gameObject);
                    _is_first_guide = true;
                    break;

                case AbnormalStatusDefine.eType.CURSE:// "呪い攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_CRS", this.gameObject);
                    _is_first_guide = true;
                    break;

                case AbnormalStatusDefine.eType.PARALYSIS:// "麻痺攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_PRY", this.gameObject);
                    _is_first_guide = true;
                    break;

                case AbnormalStatusDefine.eType.FIRE:// "炎攻撃を受けた"
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNSTR_FIR", this.gameObject);
                    _is_first_guide = true;
                    break;
            }

            if(_is_first_guide)
            {
                // The coroutine runs on the BackGroundFrame instance rather than on this
                // character, so disabling or destroying this character's object does not stop it.
                LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(APEvent_QuestMainMenu._guideCall(".PGuide_Tutorial_AbnormalStatus", 0.0f ));
            }
        }

        // The status icon is refreshed only when this character has an icon object.
        if (m_icon_object != null)
        {
            status_controller.UpdateStatusIcon(this);
        }
    }

    /// <summary>
    /// Loads the type's effect prefab from the effect asset bundle and creates it on the joint
    /// chosen by DecideJoint: body for FREEZE, head for POISON and breast for the rest. The
    /// dictionary keeps the first effect recorded per type. A second effect for a type already
    /// present is still created but is not recorded, and types without a case create nothing.
    /// </summary>
    void CreateAbnormalStatusEft(AbnormalStatusDefine.eType Type)
    {
        GameObject _create_abnormalstatus_eft_gmaeobject = null;
        switch (Type)
        {
            case AbnormalStatusDefine.eType.FREEZE://"eff_cm_0350_00";
                FactoryPrefabFromAssetBundle _factory = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0350_00"), DecideJoint(this.gameObject, "body"));
                break;

            case AbnormalStatusDefine.eType.POISON://"eff_cm_0351_00";
                FactoryPrefabFromAssetBundle _factory_2 = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory_2.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0351_00"), DecideJoint(this.gameObject, "head"));
                break;

            case AbnormalStatusDefine.eType.SEAL://"eff_cm_0354_00";
                FactoryPrefabFromAssetBundle _factory_3 = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory_3.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0354_00"), DecideJoint(this.gameObject, "breast"));
                break;

            case AbnormalStatusDefine.eType.CURSE://"eff_cm_0358_00";
                FactoryPrefabFromAssetBundle _factory_4 = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory_4.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0358_00"), DecideJoint(this.gameObject, "breast"));
                break;

            case AbnormalStatusDefine.eType.PARALYSIS://"eff_cm_0357_00";
                FactoryPrefabFromAssetBundle _factory_5 = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory_5.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0357_00"), DecideJoint(this.gameObject, "breast"));
                break;

            case AbnormalStatusDefine.eType.FIRE://"eff_cm_0359_00";
                FactoryPrefabFromAssetBundle _factory_6 = new FactoryPrefabFromAssetBundle();
                _create_abnormalstatus_eft_gmaeobject = FactoryPrefab.Create(_factory_6.load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0359_00"), DecideJoint(this.gameObject, "breast"));
                break;
        }

        if (mSelfAbnormalEffects.ContainsKey(Type) == false && _create_abnormalstatus_eft_gmaeobject != null)
        {
            mSelfAbnormalEffects.Add(Type, _create_abnormalstatus_eft_gmaeobject);
        }
    }

    /// <summary>
    /// Undoes a status's visuals. It looks up the type's joint by name and destroys the child
    /// effect of that name if present, and for the player's characters it posts the matching end
    /// message. FREEZE also restarts the paused animation and ends any attack. The joint must exist
    /// under this object, since the Find result is used directly. The type's key is then dropped
    /// from mSelfAbnormalEffects; the effect object itself is found and destroyed by name, not
    /// through the dictionary.
    /// </summary>
    void ClearAbnormalStatusEft(AbnormalStatusDefine.eType Type)
    {
        switch (Type)
        {
            case AbnormalStatusDefine.eType.FREEZE://"eff_cm_0350_00";
                string _freeze_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("body");
                GameObject _freeze_joint = this.gameObject.transform.Find(_freeze_joint_name).gameObject;
                if (_freeze_joint.transform.FindChild("eff_cm_0350_00") != null)
                    DestroyObject(_freeze_joint.transform.FindChild("eff_cm_0350_00").gameObject);

                RestartAnimeFreeze();
                SetAttackEnd();

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_FRZ",this.gameObject);

                break;

            case AbnormalStatusDefine.eType.POISON://"eff_cm_0351_00";
                string _poison_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("head");
                GameObject _poison_joint = this.gameObject.transform.Find(_poison_joint_name).gameObject;
                if (_poison_joint.transform.FindChild("eff_cm_0351_00") != null)
                    DestroyObject(_poison_joint.transform.FindChild("eff_cm_0351_00").gameObject);

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_PSN",this.gameObject);

                break;

            case AbnormalStatusDefine.eType.SEAL://"eff_cm_0354_00";
                string _seal_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("breast");
                GameObject _seal_joint = this.gameObject.transform.Find(_seal_joint_name).gameObject;
                if (_seal_joint.transform.FindChild("eff_cm_0354_00") != null)
                    DestroyObject(_seal_joint.transform.FindChild("eff_cm_0354_00").gameObject);

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_SEL",this.gameObject);

                break;

            case AbnormalStatusDefine.eType.CURSE://"eff_cm_0358_00";
                string _cursedown_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("breast");
                GameObject _cursedown_joint = this.gameObject.transform.Find(_cursedown_joint_name).gameObject;
                if (_cursedown_joint.transform.FindChild("eff_cm_0358_00") != null)
                    DestroyObject(_cursedown_joint.transform.FindChild("eff_cm_0358_00").gameObject);

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_CRS",this.gameObject);

                break;

            case AbnormalStatusDefine.eType.PARALYSIS://"eff_cm_0357_00";
                string _speeddown_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("breast");
                GameObject _speeddown_joint = this.gameObject.transform.Find(_speeddown_joint_name).gameObject;
                if (_speeddown_joint.transform.FindChild("eff_cm_0357_00") != null)
                    DestroyObject(_speeddown_joint.transform.FindChild("eff_cm_0357_00").gameObject);

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_PRY",this.gameObject);

                break;

            case AbnormalStatusDefine.eType.FIRE://"eff_cm_0359_00";
                string _burn_joint_name = ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject).GetJointInfo("breast");
                GameObject _burn_joint = this.gameObject.transform.Find(_burn_joint_name).gameObject;
                if (_burn_joint.transform.FindChild("eff_cm_0359_00") != null)
                    DestroyObject(_burn_joint.transform.FindChild("eff_cm_0359_00").gameObject);

                if (ObjectPlayer.IsMatchType(this.gameObject) == true)
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_ABNEND_FIR",this.gameObject);

                break;
        }

        if (mSelfAbnormalEffects.ContainsKey(Type) == true)
        {
            mSelfAbnormalEffects.Remove(Type);
        }
    }

    // ステータス異常による能力変化実行用.
    void ChangeParam(SELF_ABNORMAL_STATUS Abnormal)
    {
        // Applies a status's stat change by adding its converted values, and ChangeParamEnd must
        // mirror each branch. Attack and defence take Mathf.RoundToInt of Value01, which rounds
        // halves to even: -12.5 becomes -12 and -13.5 becomes -14. Types without a case, such as
        // POISON or SEAL, change no stat.
        switch (Abnormal.Type)
        {
            case AbnormalStatusDefine.eType.CURSE: // 呪い（攻撃↓）.
                case AbnormalStatusDefine.eType.AURA_ATK:   // 自身のオーラ状態のスキルによる攻撃ステータス変化.
                m_character_setting.mCryptAttack.Param += Mathf.RoundToInt(Abnormal.Value01);
                break;

            case AbnormalStatusDefine.eType.AURA_DEF:   // 自身のオーラ状態のスキルによる防御ステータス変化.
                m_character_setting.mCryptDefence.Param += Mathf.RoundToInt(Abnormal.Value01);
                this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                break;

            case AbnormalStatusDefine.eType.PARALYSIS: // 麻痺（行動↓ ← 移動速度,攻撃速度）.
                m_character_setting.move_speed += Abnormal.Value01;
                m_character_setting.atk_cooltime += Abnormal.Value02;
                break;

            case AbnormalStatusDefine.eType.AURA_SPD:   // 自身のオーラ状態のスキルによる速度ステータス変化.
                m_character_setting.move_speed += Abnormal.Value01;
                break;
        }
    }

    // ステータス異常終了時に元にもどす.
    void ChangeParamEnd(SELF_ABNORMAL_STATUS Abnormal)
    {
        // Subtracts what ChangeParam added for the same entry, using the same rounding, so a
        // status that is applied and then ended leaves the stats unchanged. Example: a CURSE with
        // Value01 -20.4 adds -20 to attack on start and subtracts -20 on end. This holds only if
        // Value01 and Value02 are unchanged between the two calls.
        switch (Abnormal.Type)
        {
            case AbnormalStatusDefine.eType.CURSE: // 呪い（攻撃↓）.
            case AbnormalStatusDefine.eType.AURA_ATK:   // 自身のオーラ状態のスキルによる攻撃ステータス変化.
                m_character_setting.mCryptAttack.Param -= Mathf.RoundToInt(Abnormal.Value01);
                break;

            case AbnormalStatusDefine.eType.AURA_DEF:
                m_character_setting.mCryptDefence.Param -= Mathf.RoundToInt(Abnormal.Value01);
                this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                break;

            case AbnormalStatusDefine.eType.PARALYSIS: // 麻痺（行動↓ ← 移動速度,攻撃速度）.
                m_character_setting.move_speed -= Abnormal.Value01;
                m_character_setting.atk_cooltime -= Abnormal.Value02;
                break;
            
            case AbnormalStatusDefine.eType.AURA_SPD:
                m_character_setting.move_speed -= Abnormal.Value01;
                break;
        }
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    public void UpdateAbnormalStatus()
    {
        // Damage ticks run before the countdown, so a damage entry whose time runs out this frame
        // can still tick once and have its KeepTime extended before it is checked for expiry.
        ExecAbnormalStatusPoisonDamage();
        this.UpdateAbnormalStatusKeepTime();
    }

    /// <summary>
    /// 状態異常持続時間を引く.
    /// </summary>
    void UpdateAbnormalStatusKeepTime()
    {
        // Counts down every entry with positive KeepTime by the battle delta time and ends the
        // ones that reach zero. Entries whose KeepTime is already zero or below are never counted
        // down or ended here, so they last until force-ended. The index advances only when nothing
        // is removed, because RemoveAt shifts the next entry into slot i.
        if (mSelfAbnormalStatus.Count <= 0)
            return;

        for (int i = 0; i < mSelfAbnormalStatus.Count; )
        {
            SELF_ABNORMAL_STATUS _abnormal = mSelfAbnormalStatus[i];

            // 0以下なら何もしない.
            if (_abnormal.KeepTime <= 0)
            {
                i++;
                continue;
            }

            _abnormal.KeepTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();

            // 残り持続時間がなくなったら、状態異常を終了して消す.
            if (_abnormal.KeepTime <= 0)
            {
                // The entry is cleaned up and removed before the icon refresh, so the refreshed
                // icons no longer include it.
                this.ClearAbnormalStatusEft(_abnormal.Type);
                this.ChangeParamEnd(_abnormal);
                mSelfAbnormalStatus.RemoveAt(i);

                // アイコンが存在するなら更新
                if (m_icon_object != null)
                {
                    status_controller.UpdateStatusIcon(this);
                }

                Debug.Log("End AbnormalStatus : {0} ----------------------------------------", _abnormal.Type);
            }
            else
                ++i;
        }
    }

    /// <summary>
    /// 毒ダメージを与える.
    /// </summary>
    void ExecAbnormalStatusPoisonDamage()
    {
        // Nothing ticks while the character is dead. For each POISON, FIRE or AURA_DMG entry the
        // tick timer falls by the battle delta time. When the timer reaches zero and the object is
        // active, damage is dealt and the timer restarts at Value02.
        if (mSelfAbnormalStatus.Count <= 0)
            return;

        if (!m_GaugeController.isAlive())
            return;

        foreach (SELF_ABNORMAL_STATUS _abnormal in mSelfAbnormalStatus)
        {
            if (_abnormal.Type == AbnormalStatusDefine.eType.POISON || _abnormal.Type == AbnormalStatusDefine.eType.FIRE ||
                _abnormal.Type == AbnormalStatusDefine.eType.AURA_DMG)
            {
                _abnormal.DamageTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();

                // While the object is inactive the timer keeps falling below zero, and a single
                // tick fires on the first frame the object is active again.
                if (_abnormal.DamageTime <= 0 && m_GameObject.activeSelf)
                {
                    ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, name);

                    // The damage is Value01 converted by CalcAddParam against max hit points, then
                    // rounded to an int.
                    int _deal = (int)Mathf.RoundToInt(BattleDefine.CalcAddParam(this, _abnormal.ValueHandling, this.GaugeController.getHitpointIns().MaxValue, _abnormal.Value01));
                    this.GaugeController.AddDamage(_deal);

                    ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, name);

                    StartCoroutine(this.death(null, () => { return; }, false));

                    // The damage action entry registered before the hit is removed only after the
                    // death coroutine has been started.
                    ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, name);

                    // The overshoot past zero is added to KeepTime, so a tick that lands late does
                    // not shorten the status. Example: Value02 1.0, timer 0.01 and delta 0.03 make
                    // the timer -0.02. KeepTime then grows by 0.02, and the timer resets to 1.0
                    // without carrying the overshoot.
                    _abnormal.KeepTime += Mathf.Abs(_abnormal.DamageTime);
                    _abnormal.DamageTime = _abnormal.Value02;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when any entry has exactly CheckType. ALL is not treated as a wildcard here.
    /// </summary>
    public bool IsAbnormalStatus(AbnormalStatusDefine.eType CheckType)
    {
        bool _is_statusanbormal = false;
        for (int i = 0; i < mSelfAbnormalStatus.Count; i++)
        {
            SELF_ABNORMAL_STATUS _abnormal = mSelfAbnormalStatus[i];
            if (_abnormal.Type == CheckType)
            {
                _is_statusanbormal = true;
                break;
            }
        }
        return _is_statusanbormal;
    }
    #region オーラ系スキル
    /// <summary>
    /// Ends every aura this character has cast on player characters. An aura-type entry (AURA_DMG,
    /// AURA_ATK, AURA_DEF or AURA_SPD) whose AddChrName equals this object's name triggers
    /// ForceEndAbnormalStatus for its type on that character. That call removes every entry of the
    /// type there, whatever its caster. The loop then clears the aura-in flag and destroys that
    /// character's aura effect. Casters are matched by object name, so objects with the same name
    /// match each other.
    /// </summary>
    public void ForceEndSelfAddAroundAura()
    {
        List<GameObject> NotMatchObject = ObjectPlayer.GetCharacters().ToList();
        foreach (GameObject _object in NotMatchObject)
        {
            CharacterCore _core = ObjectCharacterTemp.GetTemp<CharacterCore>(_object);
            if (_core.mSelfAbnormalStatus.Count <= 0)
                continue;

            for (int i = 0; i < _core.mSelfAbnormalStatus.Count; )
            {
                SELF_ABNORMAL_STATUS _abnormal = _core.mSelfAbnormalStatus[i];

                if (_abnormal.Type != AbnormalStatusDefine.eType.AURA_DMG && _abnormal.Type != AbnormalStatusDefine.eType.AURA_ATK &&
                    _abnormal.Type != AbnormalStatusDefine.eType.AURA_DEF && _abnormal.Type != AbnormalStatusDefine.eType.AURA_SPD)
                {
                    i++;
                    continue;
                }
                else
                {
                    // 全オーラ終了処理
                    if (_abnormal.AddChrName == this.gameObject.name)
                    {
                        // i is not advanced because ForceEndAbnormalStatus has removed at least
                        // the entry at i, shifting the next one into its slot.
                        _core.ForceEndAbnormalStatus(_abnormal.Type);
                        _core.mIsEnemyAroundAuraIn = false;
                        Destroy(_core.mAroundAuraEft);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every entry of EndType, clearing its effect and reversing its stat change before
    /// removal, then refreshes the icon once. With ALL, every entry is removed except those typed
    /// NONE. On an empty list it returns at once, so the icon refresh is skipped too.
    /// </summary>
    public void ForceEndAbnormalStatus(AbnormalStatusDefine.eType EndType)
    {
        if (mSelfAbnormalStatus.Count <= 0)
            return;

        for (int i = 0; i < mSelfAbnormalStatus.Count; )
        {
            SELF_ABNORMAL_STATUS _abnormal = mSelfAbnormalStatus[i];

            // ALL時ノーマルを消すとオーラが壊れる.
            bool _is_delete_all = EndType == AbnormalStatusDefine.eType.ALL;
            if (mSelfAbnormalStatus[i].Type == AbnormalStatusDefine.eType.NONE)
                _is_delete_all = false;

            if (_abnormal.Type == EndType || _is_delete_all == true)
            {
                this.ClearAbnormalStatusEft(_abnormal.Type);
                this.ChangeParamEnd(_abnormal);
                mSelfAbnormalStatus.RemoveAt(i);
            }
            else
                ++i;
        }

        // アイコンが存在するなら更新
        if (m_icon_object != null)
        {
            status_controller.UpdateStatusIcon(this);
        }
    }

    /// <summary>
    /// 異常状態に効くコンボフィニッシュスキルの解除.
    /// </summary>
    void ClearPairComboSkill(AbnormalStatusDefine.eType Type)
    {
        // CURSE ends the ATK_UP and ATK_UP_SLOWLY_DMG combo skills, and PARALYSIS ends the
        // SPEED_UP and ATK_COOLTIME_UP combo skills. Any other status leaves combo skills alone.
        for (int i = 0; i < mSelfEffectiveComboSkill.Count; i++)
        {
            SELF_EFFECTIVE_COMBOSKILL _comboskill = mSelfEffectiveComboSkill[i];

            if (Type == AbnormalStatusDefine.eType.CURSE && _comboskill.Type == ComboSkillDefine.eType.ATK_UP)
            {
                this.ForceEndComboSkillType(_comboskill.Type);
            }
            else if (Type == AbnormalStatusDefine.eType.CURSE && _comboskill.Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG)
            {
                this.ForceEndComboSkillType(_comboskill.Type);
            }
            else if (Type == AbnormalStatusDefine.eType.PARALYSIS && _comboskill.Type == ComboSkillDefine.eType.SPEED_UP)
            {
                this.ForceEndComboSkillType(_comboskill.Type);
            }
            else if (Type == AbnormalStatusDefine.eType.PARALYSIS && _comboskill.Type == ComboSkillDefine.eType.ATK_COOLTIME_UP)
            {
                this.ForceEndComboSkillType(_comboskill.Type);
            }
        }
    }
    #endregion

    /// <summary>
    /// These properties forward to mAnimationState, so four values live there rather than on this
    /// component: the requested clip (m_anim_clip), the last clip started (m_anim_clip_old), the
    /// stored time and the speed.
    /// </summary>
    private string m_anim_clip
    {
        get { return this.mAnimationState.m_anim_clip; }
        set { this.mAnimationState.m_anim_clip = value; }
    }
    private string m_anim_clip_old
    {
        get { return this.mAnimationState.m_anim_clip_old; }
        set { this.mAnimationState.m_anim_clip_old = value; }
    }
    private float m_anim_time { get { return this.mAnimationState.m_anim_time; } set { this.mAnimationState.m_anim_time = value; } }
    private float m_anim_speed { get { return this.mAnimationState.m_anim_speed; } set { this.mAnimationState.m_anim_speed = value; } }

    /// <summary>
    /// True from CallChangeAnime until CheckChangeAnimation sees the change clip end, and while it
    /// is set AnimeUpdate starts nothing.
    /// </summary>
    public bool IsChangeAnime
    {
        get { return m_is_change_anime; }
    }

    public MotionSetting motion_setting
    {
        get { return m_motion_setting; }
    }
    private void SetMotionSetting()
    {
        // Loads the motion setting keyed by the character's resource and resets the animation
        // state: no last clip, idle requested, time 0 and speed 1. With m_anim_clip_old null, the
        // next unblocked AnimeUpdate starts idle.
        this.m_motion_setting = ILoadJsonUserDefault<MotionSetting>.GetInstance().Get(m_character_setting.resource).Clone();
        this.m_anim_clip_old = null;
        this.m_anim_clip = m_motion_setting.idle;
        this.m_anim_time = 0;
        this.m_anim_speed = 1;
    }

    public List<string> all_clip_name
    {
        get { return m_all_clip_name; }
    }

    // 待機を要求.
    public void PlayIdle()
    {
        // Only requests idle, and AnimeUpdate starts it later if nothing blocks it.
        // PlayIdleForcing plays it at once instead.
        this.m_anim_clip = this.m_motion_setting.idle;
    }

    public void PlayIdleForcing()
    {
        this.AnimationPlayForcing(this.m_motion_setting.idle);
    }

    // 溜め攻撃を要求.
    public void PlayCharge()
    {
        this.m_anim_clip = this.m_motion_setting.charge;
    }

    /// <summary>
    /// Can be run from the component's context menu in the Unity editor. It resets the weapon,
    /// equips the profile weapon and plays the profile motion through AnimationCaller, bypassing
    /// the requested-clip state.
    /// </summary>
    [ContextMenu("PlayProfile")]
    public void PlayProfile()
    {
        Debug.Log(" ------- SetDetailPause --------- \n{0}/ {1}/ {2}", character_setting.inventoryId, character_setting.motion_prof, character_setting.weapon_prof);

        this.initWeapon();
        this.setWeapon(this.character_setting.weapon_prof);

        AnimationCaller.Play(this.gameObject, this.character_setting.motion_prof);
    }

    public void PlayGutsPouse()
    {
        // Requests the guts pose. Unless the clip is already in the manager's list, it also adds
        // an animation event one frame before the clip ends that calls playGutsPouseLoop. Example:
        // a 2.0 s clip at a target of 60 fps puts the event at 2.0 - 1/60, about 1.983 s.
        this.m_anim_clip = this.m_motion_setting.gutspose;
        AnimationClip clip = animation[this.m_motion_setting.gutspose].clip;
        if (!AnimationEventManager.Instance.clips.Contains(clip))
        {
            var aetc = new AnimationEvent();
            aetc.functionName = "playGutsPouseLoop";
            aetc.time = clip.length - 1f / UnityEngine.Application.targetFrameRate;
            clip.AddEvent(aetc);
        }
        this.setWeapon(this.character_setting.weapon_guts);
    }

    /// <summary>
    /// Called by name from the animation event added in PlayGutsPouse. It only requests the loop
    /// clip, which AnimeUpdate then starts.
    /// </summary>
    private void playGutsPouseLoop()
    {
        this.m_anim_clip = this.m_motion_setting.gutspose_loop;
    }

    public void AnimeUpdate()
    {
        // Starts the requested clip with a cross-fade from time 0. It does nothing while an
        // attack, skill, damage, death, storm or change animation is in progress or a weapon
        // attack is pending.
        if (this.m_is_attack || this.m_is_skill || this.m_isDamage || this.m_isDead || this.m_is_storm || this.m_is_change_anime)
            return;

        // 攻撃モーションが残ってる.
        if (!this.mWeaponAtkType.Equals(eWeaponAtkType.NONE))
            return;

        // Because && binds tighter than ||, this returns when the request equals the last clip
        // started (if there is one) or when the request is null or empty. Recording the clip in
        // m_anim_clip_old afterwards keeps later calls from restarting it every frame.
        if (this.m_anim_clip_old != null && m_anim_clip.Equals(this.m_anim_clip_old) || string.IsNullOrEmpty(this.m_anim_clip) == true)
            return;

        m_anim_time = 0;
        AnimationCaller.CrossFade(gameObject, m_anim_clip, m_anim_speed, m_anim_time);
        m_anim_clip_old = m_anim_clip;
    }

    public void AnimationWaitCrossFade(string clip, float wait_time, bool after_check = false)
    {
        m_anim_clip = clip;
        // The clip is requested now but starts only after wait_time, at speed 1 from time 0,
        // through a Timer component added to the object.
        m_GameObject.AddComponent<Timer>().WaitForCallback(wait_time, () =>
        {
            AnimationCaller.CrossFade(this.gameObject, clip, 1, 0);
        });
    }

    public float AnimationPlay(string clip, bool after_check = false)
    {
        // Setting both clip fields keeps AnimeUpdate from cross-fading to the same clip again. The
        // result is the clip length, minus the battle cross-fade time unless after_check is set: a
        // 1.5 s clip with a 0.2 s cross-fade returns 1.3.
        m_anim_clip_old = clip;
        m_anim_clip = clip;
        AnimationCaller.Play(gameObject, clip, m_anim_speed, 0);
        // While the character is not running and no event runs, the clip is paused at once after
        // starting.
        if (!this.m_isRunning && !LocationEntityBase<QuestMainMenu>.getInstance().isEvent)
            AnimePause();
        if (after_check)
            return AnimationCaller.GetLength(gameObject, clip);
        return AnimationCaller.GetLength(gameObject, clip) - DevelopPlayerSettings.instance.battleAnimationCrossFade.Time;
    }

    public float AnimationPlayMotion(string motoin, bool after_check = false)
    {
        // Resolves the motion to a clip with GetClip and plays it as AnimationPlay does.
        return AnimationPlay(GetClip(motoin), after_check);
    }

    public float AnimationPlayForcing(string clip, bool after_check = false)
    {
        // Works like AnimationPlay, but never pauses the clip afterwards, whatever the running or
        // event state.
        m_anim_clip_old = clip;
        m_anim_clip = clip;
        AnimationCaller.Play(gameObject, clip, m_anim_speed, 0);
        if (after_check)
            return AnimationCaller.GetLength(gameObject, clip);
        return AnimationCaller.GetLength(gameObject, clip) - DevelopPlayerSettings.instance.battleAnimationCrossFade.Time;
    }

    public float AnimationPlayMotionForcing(string motoin, bool after_check = false)
    {
        // Resolves the motion with GetClip and plays it as AnimationPlayForcing does.
        return AnimationPlayForcing(GetClip(motoin), after_check);
    }

    public float CallChangeAnime(bool is_in_anime, bool is_check_pause = false)
    {
        float anim_time = 0; 

        // When the character is dead this returns 0 and changes nothing. Otherwise it sets
        // m_is_change_anime, plays the change-in or change-out clip and returns that clip's full
        // length. It also shows the matching one-shot effect and starts CheckChangeAnimation,
        // which clears the flag.
        if (!GaugeController.isAlive())
            return anim_time;

        m_is_change_anime = true;
        if (is_in_anime)
        {
            anim_time = AnimationPlayForcing(m_motion_setting.change_in, true);
            ParticleController.View(this.gameObject, "eff_cm_0470_00", "EFT_once");
            StartCoroutine(CheckChangeAnimation(m_motion_setting.change_in, is_check_pause));
        }
        else
        {
            anim_time = AnimationPlayForcing(m_motion_setting.change_out, true);
            ParticleController.View(this.gameObject, "eff_cm_0471_00", "EFT_once");
            StartCoroutine(CheckChangeAnimation(m_motion_setting.change_out, is_check_pause));
        }

        return anim_time; 
    }

    IEnumerator CheckChangeAnimation(string clip, bool is_check_pause)
    {
        while (true)
        {
            // The coroutine yields before its first check, so the clip is checked only from the
            // next frame on.
            yield return true;
            if (CheckPlayClip(clip))
                continue;
            // When is_check_pause is set, the wait also lasts until the character runs.
            if (is_check_pause && !m_isRunning)
                continue;
            break;
        }

        m_is_change_anime = false;
        // Idle is requested after the flag clears. Since m_anim_clip_old still holds the change
        // clip, the next unblocked AnimeUpdate cross-fades to idle.
        m_anim_clip = m_motion_setting.idle;
    }

    private void AnimePause()
    {
        // Stores the time at which AnimationCaller paused the clip, keeping the paused position in
        // the shared animation state.
        m_anim_time = AnimationCaller.Pause(gameObject, m_anim_clip);
    }
}
