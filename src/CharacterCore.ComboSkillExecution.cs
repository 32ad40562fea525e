/*
 * Runs a character's combo skill: ExecComboSkill gets targets from GetTargetCharList, turns the
 * skill into entries for each target (status-up entries via ConvertStatusUpComboSkill) and adds
 * them to that target's mSelfEffectiveComboSkill list. CheckExecComboSkillSelfEffective then
 * drives the timed entries, healing or dealing damage each time an entry's TrgTime runs out. The
 * ExecComboSkill* helpers apply one-shot effects, and AddParamStatusUp raises stats by Value01.
 * EndEffectiveComboSkill takes the same Value01 back off when ForceEndComboSkill or
 * ForceEndComboSkillType removes an entry. mComboSkill is the caster's own skill, and mStatusUpEft
 * is the lasting effect shown while a raise is in force.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Ticks the timed entries in mSelfEffectiveComboSkill and skips inactive ones. Only CURE and
    /// ATK_UP_SLOWLY_DMG have timed behaviour here; other types fall through to default and nothing
    /// happens to them.
    /// </summary>
    void CheckExecComboSkillSelfEffective()
    {
        if (mSelfEffectiveComboSkill.Count <= 0)
            return;

        // Nothing is removed inside this loop, so the index always advances by one and each entry
        // is visited once per call.
        int i = 0;
        while (i < mSelfEffectiveComboSkill.Count)
        {
            SELF_EFFECTIVE_COMBOSKILL pSfcs = mSelfEffectiveComboSkill[i];
            if (!pSfcs.IsActive)
            {
                i++;
                continue;
            }

            switch (pSfcs.Type)
            {
                case ComboSkillDefine.eType.CURE:
                    // TrgTime is a countdown. Once it reaches zero or below, the effect fires and
                    // the countdown restarts. Otherwise battle delta time is taken off, so pauses
                    // or speed changes made through TimeController also slow or speed the ticks.
                    if (pSfcs.TrgTime <= 0)
                    {
                        float cureRate = pSfcs.Value01;
                        // Value01 is the heal rate, read against max HP under the entry's
                        // ValueHandling. The result is truncated to int before Recovery.
                        int cure = (int)BattleDefine.CalcAddParam((BattleDefine.iBattleParam)this, pSfcs.ValueHandling, GaugeController.getHitpointIns().MaxValue, cureRate);
                        this.GaugeController.Recovery(cure, true);

                        CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");

                        // Value02 is the interval until the next heal. For example, Value02 = 3
                        // restarts the countdown at 3, so the heal repeats about every 3 seconds
                        // of battle time.
                        pSfcs.TrgTime = pSfcs.Value02;
                    }
                    else
                    {
						pSfcs.TrgTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();
                    }
                    break;

                case ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG:
                    if (pSfcs.TrgTime <= 0)
                    {
                        // Value02 is a HP threshold that ExecComboSkill derived from the target's
                        // HP when the skill was applied. Damage only lands while current HP is
                        // strictly above it. For example, with a threshold of 200, HP 150 takes no
                        // damage, but the countdown still resets.
                        if (pSfcs.Value02 < GaugeController.getHitpointIns().Value)
                        {
                            // Value03 is the damage per tick, fixed when the entry was created.
                            this.GaugeController.AddDamage((int)pSfcs.Value03, false, false, false, false, false);
                        }

                        // Value04 is the tick interval for this type. It is a different slot from
                        // the CURE interval, which is Value02.
                        pSfcs.TrgTime = pSfcs.Value04;
                    }
                    else
                    {
						pSfcs.TrgTime -= SystemBase<TimeController>.Instance.GetBattleDeltaTime();
                    }
                    break;

                default:
                    break;

            }



            i++;
        }
    }

    

    /// <summary>
    /// Ends only the caster's own mComboSkill by clearing its active flag and keep time. Entries
    /// already given to targets are left alone; ForceEndComboSkill removes those.
    /// </summary>
    void EndComboSkill()
    {
        mComboSkill.IsActive = false;
        mComboSkill.KeepTime = 0;
        // Release messages are posted only for a STATUS_UP skill aimed at ENEMY_ALL, one per
        // listed stat. ATK_RANGE and ATK_COOLTIME have no case, so they post nothing here.
        if (mComboSkill.Type == ComboSkillDefine.eType.STATUS_UP)
        {
            if (mComboSkill.TargetChar == ComboSkillDefine.eTargetChar.ENEMY_ALL)
            {
                foreach (ComboSkillDefine.eStatusUpType Type in mComboSkill.StatusUpList)
                {
                    switch (Type)
                    {
                        case ComboSkillDefine.eStatusUpType.ATK:
                            SystemBase<BattleNavigationController>.Instance.AddMessage("E_ALL_STRES_ATK");
                            break;
                        case ComboSkillDefine.eStatusUpType.DEF:
                            SystemBase<BattleNavigationController>.Instance.AddMessage("E_ALL_STRES_DEF");
                            break;
                        case ComboSkillDefine.eStatusUpType.SPEED:
                            SystemBase<BattleNavigationController>.Instance.AddMessage("E_ALL_STRES_MOV");
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the caster's skill, then searches every character for entries this caster added,
    /// matched by AddChrName against this object's name. Each match has its stat change undone
    /// before it is removed. Two characters that share a name would therefore have each other's
    /// entries removed too.
    /// </summary>
    public void ForceEndComboSkill()
    {
        EndComboSkill();

        if (ObjectCharacterBase.GetAllList() != null)
        {
            foreach (GameObject obj in ObjectCharacterBase.GetAllList())
            {
                CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                if (pCore.mSelfEffectiveComboSkill.Count <= 0)
                    continue;

                // RemoveAt shifts later entries down by one. The index advances only when nothing
                // was removed, so the entry that moves into slot i is checked next and none is
                // skipped.
                int i = 0;
                while (i < pCore.mSelfEffectiveComboSkill.Count)
                {
                    SELF_EFFECTIVE_COMBOSKILL pSfcs = pCore.mSelfEffectiveComboSkill[i];
                    if (pSfcs.AddChrName == this.gameObject.name)
                    {
                        Debug.Log("ForceEnd ComboSkill : {0} {1} ----------------------------------------", pCore.name, pSfcs.Name);

                        pCore.EndEffectiveComboSkill(pSfcs);
                        pCore.mSelfEffectiveComboSkill.RemoveAt(i);
                        if (pCore.m_icon_object != null)
                        {
                            // The status icon is refreshed only when the character has an icon
                            // object, so characters without one skip the update.
                            pCore.status_controller.UpdateStatusIcon(this);
                        }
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
    /// Removes every entry whose type equals EndType and undoes its stat change first. Passing ALL
    /// matches every entry except those of type NONE. For example, [ATK_UP, NONE, CURE] with ALL
    /// leaves only [NONE].
    /// </summary>
    public void ForceEndComboSkillType(ComboSkillDefine.eType EndType)
    {
        if (mSelfEffectiveComboSkill.Count <= 0)
            return;

        int i = 0;
        while (i < mSelfEffectiveComboSkill.Count)
        {
            SELF_EFFECTIVE_COMBOSKILL pSfcs = mSelfEffectiveComboSkill[i];

            // This is recomputed for each entry, because the NONE exclusion depends on the entry
            // being looked at.
            bool ForceEndTypeAll = (EndType == ComboSkillDefine.eType.ALL);
            if (mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.NONE)
                ForceEndTypeAll = false;

            if (pSfcs.Type == EndType || ForceEndTypeAll)
            {
                EndEffectiveComboSkill(pSfcs);
                // Same removal pattern as ForceEndComboSkill: the index is kept after RemoveAt so
                // the shifted entry is not skipped.
                mSelfEffectiveComboSkill.RemoveAt(i);

                if (m_icon_object != null)
                {
                    status_controller.UpdateStatusIcon(this);
                }

                Debug.Log("ForceEnd ComboSkillType : {0} ----------------------------------------", EndType);
            }
            else
            {
                i++;
            }
        }
    }




    /// <summary>
    /// Also listed on the Inspector context menu, so it can be triggered by hand on a selected
    /// object.
    /// </summary>
    [ContextMenu("ExecComboSkill")]
    public void ExecComboSkill()
    {
        mComboSkill.IsActive = true;
        // The keep timer restarts at its maximum and skill cool times are cleared, before any
        // target is touched.
        mComboSkill.KeepTime = mComboSkill.KeepTimeMax;

        ClearSkillCoolTime();

        bool isNoMessage = false;
        // For a party-wide skill, one summary message is posted per raised stat. isNoMessage then
        // stops the per-character messages in the STATUS_UP branch from repeating them for each
        // ally.
        if (mComboSkill.TargetChar == ComboSkillDefine.eTargetChar.ALL)
        {
            foreach (ComboSkillDefine.eStatusUpType Type in mComboSkill.StatusUpList)
            {
                switch (Type)
                {
                    case ComboSkillDefine.eStatusUpType.ATK:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("P_ALL_STUP_ATK");
                        break;
                    case ComboSkillDefine.eStatusUpType.DEF:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("P_ALL_STUP_DEF");
                        break;
                    case ComboSkillDefine.eStatusUpType.SPEED:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("P_ALL_STUP_MOV");
                        break;
                    case ComboSkillDefine.eStatusUpType.ATK_RANGE:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("P_ALL_STUP_RNG");
                        break;
                    case ComboSkillDefine.eStatusUpType.ATK_COOLTIME:
                        SystemBase<BattleNavigationController>.Instance.AddMessage("P_ALL_STUP_COL");
                        break;
                }
            }

            isNoMessage = true;
        }

        // HP_DRAIN and SP_DOWN post their announcement with the caster's object; their effect is
        // applied through the entries added in the else branch below.
        if (mComboSkill.Type == ComboSkillDefine.eType.HP_DRAIN)
        {
            SystemBase<BattleNavigationController>.Instance.AddMessage("E_DRIN_HP", gameObject);
        }
        if (mComboSkill.Type == ComboSkillDefine.eType.SP_DOWN)
        {
            SystemBase<BattleNavigationController>.Instance.AddMessage("E_DRIN_SP", gameObject);
        }

        List<CharacterCore> TrgChrList = GetTargetCharList();
        foreach (CharacterCore pCore in TrgChrList)
        {
            // ClearComboSkillSameType runs on the target before any new entry is added to it.
            pCore.ClearComboSkillSameType(mComboSkill);

            // STATUS_UP adds one converted entry per stat in StatusUpList. The amounts come from
            // this caster's base stats, because ConvertStatusUpComboSkill is called on this.
            if (mComboSkill.Type == ComboSkillDefine.eType.STATUS_UP)
            {
                bool isStatUpDown = false;
                foreach (ComboSkillDefine.eStatusUpType Type in mComboSkill.StatusUpList)
                {
                    COMBOSKILL pEftSkill = ConvertStatusUpComboSkill(mComboSkill, Type);
                    pCore.AddEffectiveComboSkill(pEftSkill);
                    // A positive converted Value01 counts as a raise. If no stat in the list comes
                    // out positive, the target gets the power-down effect and sound instead. For
                    // example, an ATK entry of -10 alone takes the else branch.
                    if (pEftSkill.Value01 > 0)
                    {
                        isStatUpDown = true;

                        if (!isNoMessage && ObjectPlayer.IsMatchType(pCore.gameObject))
                        {
                            switch (Type)
                            {
                                case ComboSkillDefine.eStatusUpType.ATK:
                                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_ATK", pCore.gameObject);
                                    break;
                                case ComboSkillDefine.eStatusUpType.DEF:
                                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_DEF", pCore.gameObject);
                                    break;
                                case ComboSkillDefine.eStatusUpType.SPEED:
                                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_MOV", pCore.gameObject);
                                    break;
                                case ComboSkillDefine.eStatusUpType.ATK_RANGE:
                                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_RNG", pCore.gameObject);
                                    break;
                                case ComboSkillDefine.eStatusUpType.ATK_COOLTIME:
                                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_COL", pCore.gameObject);
                                    break;
                            }
                        }
                    }
                }

                if (isStatUpDown)
                {
                    pCore.CreateChangeStatusEft("body", "eff_cm_0320_00", "EFT_once");
                    // The lasting status-up effect is created only for targets tagged as players
                    // that don't have one yet, so repeated raises don't stack copies.
                    // ClearStatusUpEft destroys it when the last positive raise ends.
                    if (pCore.mStatusUpEft == null && pCore.gameObject.tag.Equals(Define._tag_players))
						pCore.mStatusUpEft = FactoryPrefab.Create(new FactoryPrefabFromAssetBundle().load<GameObject>(LoaderSetting.effect_asset, "eff_cm_0330_00"), DecideJoint(pCore.gameObject, "body"));

                    SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_PowerUp.ToString());
                }
                else
                {
                    pCore.CreateChangeStatusEft("body", "eff_cm_0321_00", "EFT_once");
                    SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_PowerDown.ToString());
                }
            }
            else if (mComboSkill.Type == ComboSkillDefine.eType.ATK_UP_HP_CUT)
            {
                // HPは絶対に０以下にならないようにする
                int hp = (int)BattleDefine.CalcAddParam(this, mComboSkill.ValueHandling, pCore.GaugeController.getHitpointIns().MaxValue, mComboSkill.Value02);
                // This caps the HP cost so the target keeps exactly 1 HP. For example, with HP 50
                // and a computed cost of 80, 50 - 80 <= 0, so hp becomes 49 and 1 HP is left.
                if ((pCore.GaugeController.getHitpointIns().Value - hp) <= 0)
                    hp = (int)(pCore.GaugeController.getHitpointIns().Value - 1);
                pCore.GaugeController.AddDamage(hp, false, false, false, false, false);

                // The attack raise that pays for the HP cost is converted the same way as a
                // STATUS_UP ATK entry, from the caster's base attack and Value01.
                COMBOSKILL pEftSkill = ConvertStatusUpComboSkill(mComboSkill, ComboSkillDefine.eStatusUpType.ATK);
                pCore.AddEffectiveComboSkill(pEftSkill);

                pCore.CreateChangeStatusEft("body", "eff_cm_0320_00", "EFT_once");
                SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_PowerUp.ToString());
                SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_ATK", pCore.gameObject);
            }
            else if (mComboSkill.Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG)
            {
                // The values are worked out once against this target and stored in a clone.
                // Value01 becomes the attack raise from the target's own base attack. Value02
                // becomes a HP threshold taken as a percentage of the target's current HP. Value03
                // becomes the damage per tick. CheckExecComboSkillSelfEffective reads these values
                // later.
                COMBOSKILL pEftSkill = mComboSkill.Clone();
                pEftSkill.Value01 = (int)BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, pCore.mOrgAttack, pEftSkill.Value01);
                pEftSkill.Value02 = BattleDefine.CalcAddParam(this, BattleDefine.eValueHandling.PERCENTAGE, pCore.GaugeController.getHitpointIns().Value, pEftSkill.Value02);
                pEftSkill.Value03 = BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, pCore.GaugeController.getHitpointIns().Value, pEftSkill.Value03);
                pCore.AddEffectiveComboSkill(pEftSkill);

                pCore.CreateChangeStatusEft("body", "eff_cm_0320_00", "EFT_once");
                SystemBase<AudioManager2>.Instance.ReqSE(AudioClipsetting.CallSE.se_PowerUp.ToString());
                SystemBase<BattleNavigationController>.Instance.AddMessage("P_STUP_ATK", pCore.gameObject);
            }
            else
            {
                // Any other type is added unchanged, so the target reads its values as they are
                // when the entry is run.
                pCore.AddEffectiveComboSkill(mComboSkill);
            }
        }

        // SetAttackEnd is called only after every target has been handled.
        SetAttackEnd();
    }

    /// <summary>
    /// Applies the stat raise for one entry through AddParamStatusUp.
    /// </summary>
    void ExecComboSkillStatusUp(CharacterCore.SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        AddParamStatusUp(ComboSkill);
    }

    /// <summary>
    /// Each stat reads its own input slot: ATK reads Value01, DEF reads Value02, SPEED reads
    /// Value03, ATK_RANGE reads Value04 and ATK_COOLTIME reads Value05. The result always goes into
    /// Value01 and the other slots are zeroed. AddParamStatusUp and EndEffectiveComboSkillStatusUp
    /// then only need Value01 to add and later subtract the same amount. A stat type not listed
    /// keeps the clone's type and values.
    /// </summary>
    COMBOSKILL ConvertStatusUpComboSkill(COMBOSKILL inComboSkill, ComboSkillDefine.eStatusUpType StatusUpType)
    {
        COMBOSKILL pEftSkill = inComboSkill.Clone();

        switch (StatusUpType)
        {
            case ComboSkillDefine.eStatusUpType.ATK:
                pEftSkill.Type = ComboSkillDefine.eType.ATK_UP;
                // For ATK and DEF the amount is truncated to int. SPEED, range and cool time keep
                // the float, because their settings are floats that are added to directly.
                pEftSkill.Value01 = (int)BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, mOrgAttack, pEftSkill.Value01);
                pEftSkill.Value02 = pEftSkill.Value03 = pEftSkill.Value04 = pEftSkill.Value05 = 0;
                break;
            case ComboSkillDefine.eStatusUpType.DEF:
                pEftSkill.Type = ComboSkillDefine.eType.DEF_UP;
                pEftSkill.Value01 = (int)BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, mOrgDefence, pEftSkill.Value02);
                pEftSkill.Value02 = pEftSkill.Value03 = pEftSkill.Value04 = pEftSkill.Value05 = 0;
                break;
            case ComboSkillDefine.eStatusUpType.SPEED:
                pEftSkill.Type = ComboSkillDefine.eType.SPEED_UP;
                pEftSkill.Value01 = BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, mOrgSpeed, pEftSkill.Value03);
                pEftSkill.Value02 = pEftSkill.Value03 = pEftSkill.Value04 = pEftSkill.Value05 = 0;
                break;
            case ComboSkillDefine.eStatusUpType.ATK_RANGE:
                pEftSkill.Type = ComboSkillDefine.eType.ATK_RANGE_UP;
                pEftSkill.Value01 = BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, mOrgAtkRange, pEftSkill.Value04);
                pEftSkill.Value02 = pEftSkill.Value03 = pEftSkill.Value04 = pEftSkill.Value05 = 0;
                break;
            case ComboSkillDefine.eStatusUpType.ATK_COOLTIME:
                pEftSkill.Type = ComboSkillDefine.eType.ATK_COOLTIME_UP;
                pEftSkill.Value01 = BattleDefine.CalcAddParam(this, pEftSkill.ValueHandling, mOrgAtkCoolTime, pEftSkill.Value05);
                pEftSkill.Value02 = pEftSkill.Value03 = pEftSkill.Value04 = pEftSkill.Value05 = 0;
                break;
        }

        return pEftSkill;
    }

    /// <summary>
    /// Adds Value01 to the stat matching the entry type; other types change nothing.
    /// EndEffectiveComboSkillStatusUp subtracts the same Value01, so Value01 must stay unchanged
    /// while the entry is active or the stat won't return to its old value.
    /// </summary>
    void AddParamStatusUp(COMBOSKILL inComboSkill)
    {
        switch (inComboSkill.Type)
        {
            case ComboSkillDefine.eType.ATK_UP:
                m_character_setting.mCryptAttack.Param += (int)inComboSkill.Value01;
                break;
            case ComboSkillDefine.eType.DEF_UP:
                m_character_setting.mCryptDefence.Param += (int)inComboSkill.Value01;
                // The gauge keeps its own defence value, so it is synced here after the
                // character's defence changes.
                this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                break;
            case ComboSkillDefine.eType.SPEED_UP:
                m_character_setting.move_speed += inComboSkill.Value01;
                break;
            case ComboSkillDefine.eType.ATK_RANGE_UP:
                m_character_setting.attack_range_rate += inComboSkill.Value01;
                break;
            case ComboSkillDefine.eType.ATK_COOLTIME_UP:
                m_character_setting.atk_cooltime += inComboSkill.Value01;
                break;
        }
    }

    /// <summary>
    /// This is the immediate heal for a CURE entry. Setting TrgTime to the Value02 interval makes
    /// the periodic heal in CheckExecComboSkillSelfEffective wait a full interval instead of firing
    /// again at once.
    /// </summary>
    void ExecComboSkillCure(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        float cureRate = ComboSkill.Value01;
        int cure = (int)BattleDefine.CalcAddParam(this, ComboSkill.ValueHandling, this.GaugeController.getHitpointIns().MaxValue, cureRate);
        this.GaugeController.Recovery(cure, true);

        ComboSkill.TrgTime = ComboSkill.Value02;

        CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
    }

    void ExecComboSkillAddAbnormal(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        // The entry becomes a abnormal status that always applies (Percentage 100) and lasts
        // KeepTimeMax. The values, handling and source name are passed through unchanged.
        ADD_ABNORMAL_STATUS AddAbnormal = new ADD_ABNORMAL_STATUS();
        AddAbnormal.Type = ComboSkill.Abnormal;
        AddAbnormal.KeepTime = ComboSkill.KeepTimeMax;
        AddAbnormal.Percentage = 100;
        AddAbnormal.Value01 = ComboSkill.Value01;
        AddAbnormal.Value02 = ComboSkill.Value02;
        AddAbnormal.ValueHandling = ComboSkill.ValueHandling;
        AddAbnormal.AddChrName = ComboSkill.AddChrName;
        AddAbnormalStatus(AddAbnormal);

        Debug.Log("Exec ADD_ABNORMAL : {0} AddAbnormal = {1}", name, ComboSkill.Abnormal);
    }

    /// <summary>
    /// Ends the abnormal status named by the entry. The cure-abnormal effect is always shown, but
    /// the HP heal happens only when Value01 is positive.
    /// </summary>
    void ExecComboSkillCureAbnormal(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        ForceEndAbnormalStatus(ComboSkill.Abnormal);

        // 異常回復と同時にＨＰも回復する
        if (ComboSkill.Value01 > 0)
        {
            int cure = (int)BattleDefine.CalcAddParam(this, ComboSkill.ValueHandling, this.GaugeController.getHitpointIns().MaxValue, ComboSkill.Value01);
            this.GaugeController.Recovery(cure, true);

            CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
        }

        CreateChangeStatusEft("body", m_model_effect_setting.fx_cure_abnormal, "Cure");

        Debug.Log("Exec CURE_ABNORMAL : {0} EndType = {1}", name, ComboSkill.Abnormal);
    }

    /// <summary>
    /// Ends the ENEMYATK_TARGET entry on every player character that has one. The entry passed in
    /// is not read.
    /// </summary>
    void ExecComboSkillEnemyAtkTarget(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        foreach (GameObject obj in ObjectPlayer.GetCharacters())
        {
            CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
            if (pCore.IsEffectiveComboSkill(ComboSkillDefine.eType.ENEMYATK_TARGET))
            {
                pCore.ForceEndComboSkillType(ComboSkillDefine.eType.ENEMYATK_TARGET);
            }
        }
    }

    /// <summary>
    /// Damage is worked out from current HP, not max HP, and capped so 1 HP remains. For example,
    /// with HP 100 and a computed 150, dmg becomes 99. A Value01 of zero or less does nothing.
    /// </summary>
    void ExecComboSkillBreakDmgWall(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        if (ComboSkill.Value01 > 0)
        {
            float dmg = BattleDefine.CalcAddParam(this, ComboSkill.ValueHandling, this.GaugeController.GetHitPoint(), ComboSkill.Value01);
            if (this.GaugeController.GetHitPoint() <= dmg)
                dmg = this.GaugeController.GetHitPoint() - 1;
            this.GaugeController.AddDamage((int)dmg, false, false, false, false, false);
        }
    }

    /// <summary>
    /// Applies the first tick at once: Value01 is added to the attack setting, Value03 is dealt as
    /// damage without the threshold check that later ticks use, and the countdown is set to the
    /// Value04 interval.
    /// </summary>
    void ExecComboSkillAtkUpSlowlyDmg(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        m_character_setting.attack += (int)ComboSkill.Value01;
        ComboSkill.TrgTime = ComboSkill.Value04;
        this.GaugeController.AddDamage((int)ComboSkill.Value03, false, false, false, false, false);
    }

    /// <summary>
    /// Heals each living player, using that player's own max HP and ValueHandling. Then it deals
    /// this character damage equal to its full max HP and starts its death coroutine.
    /// </summary>
    void ExecComboSkillSuicideAllCure(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        foreach (GameObject obj in ObjectPlayer.GetAllPlayerList())
        {
            CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
            if (pCore.GaugeController.isAlive())
            {
                // pCore is passed as the first argument, so the heal is worked out for the
                // character being healed rather than for the caster.
                int cure = (int)BattleDefine.CalcAddParam(pCore, ComboSkill.ValueHandling, pCore.GaugeController.getHitpointIns().MaxValue, ComboSkill.Value01);
                pCore.GaugeController.Recovery(cure, true);

                pCore.CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
            }
        }

        // Damage and dead action records are added around the lethal hit and death start. The
        // damage record is then removed while the dead record is kept.
        ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, name);
        this.GaugeController.AddDamage((int)this.GaugeController.getHitpointIns().MaxValue, false, false, false, false, false);
        ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, name);
        StartCoroutine(death(null, () => { return; }, false));
        ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, name);
    }

    /// <summary>
    /// Deals this character a drain amount taken from its own max HP and starts its death
    /// coroutine. It then gives the same amount as healing to the living character named by
    /// AddChrName.
    /// </summary>
    void ExecComboSkillHPDrain(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, name);
        int drain = (int)BattleDefine.CalcAddParam(this, ComboSkill.ValueHandling, this.GaugeController.getHitpointIns().MaxValue, ComboSkill.Value01);
        this.GaugeController.AddDamage(drain, false, false, false, false, false);
        ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, name);
        StartCoroutine(death(null, () => { return; }, false));
        ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, name);

        foreach (GameObject obj in ObjectCharacterBase.GetAllList())
        {
            CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
            if (!pCore.GaugeController.isAlive())
                continue;
            // The healer is matched by name, so every living character with that name is healed.
            if (pCore.name.Equals(ComboSkill.AddChrName))
            {
                pCore.GaugeController.Recovery(drain, true);

                pCore.CreateChangeStatusEft("body", m_model_effect_setting.fx_cure, "Cure");
            }
        }
    }

    /// <summary>
    /// Spends Value01 stocks from the shared storm gauge. The value is truncated to Int32.
    /// </summary>
    void ExecComboSkillSPDown(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        SystemBase<StormGaugeController>.Instance.UseStock((Int32)ComboSkill.Value01, true);
    }

    /// <summary>
    /// Only types that raised a stat need undoing; other types have no lasting change to reverse
    /// when removed.
    /// </summary>
    void EndEffectiveComboSkill(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        switch (ComboSkill.Type)
        {
            case ComboSkillDefine.eType.ATK_UP:
            case ComboSkillDefine.eType.DEF_UP:
            case ComboSkillDefine.eType.SPEED_UP:
            case ComboSkillDefine.eType.ATK_RANGE_UP:
            case ComboSkillDefine.eType.ATK_COOLTIME_UP:
            case ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG:
                EndEffectiveComboSkillStatusUp(ComboSkill);
                break;
        }
    }

    /// <summary>
    /// ClearStatusUpEft runs first, while the ending entry is still in the list. It skips that
    /// entry by type.
    /// </summary>
    void EndEffectiveComboSkillStatusUp(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        ClearStatusUpEft(ComboSkill);

        switch (ComboSkill.Type)
        {
            case ComboSkillDefine.eType.ATK_UP:
            // ATK_UP_SLOWLY_DMG takes its Value01 back from the same attack value as ATK_UP, with
            // the same release message.
            case ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG:
                m_character_setting.mCryptAttack.Param -= (int)ComboSkill.Value01;
                if (ObjectPlayer.IsMatchType(this.gameObject))
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STRES_ATK", this.gameObject);
                break;
            case ComboSkillDefine.eType.DEF_UP:
                m_character_setting.mCryptDefence.Param -= (int)ComboSkill.Value01;
                // Same gauge defence sync as in AddParamStatusUp, so the gauge doesn't keep the
                // raised defence.
                this.GaugeController.element.st_defence.Param = m_character_setting.mCryptDefence.Param;
                if (ObjectPlayer.IsMatchType(this.gameObject))
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STRES_DEF", this.gameObject);
                break;
            case ComboSkillDefine.eType.SPEED_UP:
                m_character_setting.move_speed -= ComboSkill.Value01;
                if (ObjectPlayer.IsMatchType(this.gameObject))
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STRES_MOV", this.gameObject);
                break;
            case ComboSkillDefine.eType.ATK_RANGE_UP:
                m_character_setting.attack_range_rate -= ComboSkill.Value01;
                if (ObjectPlayer.IsMatchType(this.gameObject))
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STRES_RNG", this.gameObject);
                break;
            case ComboSkillDefine.eType.ATK_COOLTIME_UP:
                m_character_setting.atk_cooltime -= ComboSkill.Value01;
                if (ObjectPlayer.IsMatchType(this.gameObject))
                    SystemBase<BattleNavigationController>.Instance.AddMessage("P_STRES_COL", this.gameObject);
                break;
        }
    }

    /// <summary>
    /// Returns null when the object is inactive, so no effect is spawned on a hidden character.
    /// Callers that use the result must handle null.
    /// </summary>
    ParticleController CreateChangeStatusEft(string AttachJoint, string EftName, string EftType)
    {
        if (!this.gameObject.activeSelf)
            return null;

        return ParticleController.View(DecideJoint(gameObject, AttachJoint), EftName, EftType);
    }

    /// <summary>
    /// Keeps the lasting status-up effect while any other active entry of a different status-up
    /// type still has a positive Value01, and destroys it otherwise. For example, ending ATK_UP
    /// while an active DEF_UP of +10 remains keeps the effect. Entries of the same type as the
    /// ending one are ignored, even if there are several.
    /// </summary>
    void ClearStatusUpEft(SELF_EFFECTIVE_COMBOSKILL ComboSkill)
    {
        bool ReqClear = false;

        for (int i = 0; i < mSelfEffectiveComboSkill.Count; i++)
        {
            if (ComboSkill.Type == mSelfEffectiveComboSkill[i].Type)
                continue;

            if (mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.ATK_UP ||
                mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.DEF_UP ||
                mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.SPEED_UP ||
                mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.ATK_RANGE_UP ||
                mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.ATK_COOLTIME_UP ||
                mSelfEffectiveComboSkill[i].Type == ComboSkillDefine.eType.ATK_UP_SLOWLY_DMG)
            {
                if (mSelfEffectiveComboSkill[i].IsActive && mSelfEffectiveComboSkill[i].Value01 > 0)
                {
                    ReqClear = true;
                }
            }
        }

        if (!ReqClear && mStatusUpEft != null)
        {
            UnityEngine.Object.Destroy(mStatusUpEft);
        }
    }

    /// <summary>
    /// Builds the target list from mComboSkill.TargetChar. A target setting with no case, or
    /// TARGET_CHARA with no homing target, gives an empty list, so ExecComboSkill touches no one.
    /// </summary>
    List<CharacterCore> GetTargetCharList()
    {
        List<CharacterCore> ret = new List<CharacterCore>();
        switch (mComboSkill.TargetChar)
        {
            case ComboSkillDefine.eTargetChar.SELF:
                ret.Add(this);
                break;
            case ComboSkillDefine.eTargetChar.ALL:
                foreach (GameObject obj in ObjectPlayer.GetCharacters())
                {
                    CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                    ret.Add(pCore);
                }
                break;
            case ComboSkillDefine.eTargetChar.UNITTYPE:
                foreach (GameObject obj in ObjectPlayer.GetCharacters())
                {
                    CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                    if (mComboSkill.EffectiveUnitType == pCore.UnitType)
                    {
                        ret.Add(pCore);
                    }
                }
                break;
            case ComboSkillDefine.eTargetChar.LOWER_HP:
                {
                    CharacterCore pCore = GetLowerHPChr(ObjectPlayer.GetCharacters());
                    ret.Add(pCore);
                }
                break;
            case ComboSkillDefine.eTargetChar.ENEMY_ALL:
                foreach (GameObject obj in ObjectEnemy.GetCharacters())
                {
                    CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                    ret.Add(pCore);
                }
                break;
            case ComboSkillDefine.eTargetChar.BOSS:
                foreach (GameObject obj in ObjectEnemy.GetBossCharacters())
                {
                    CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                    ret.Add(pCore);
                }
                break;
            case ComboSkillDefine.eTargetChar.NEAR_GROUP:
                {
                    // Takes the group number nearest to this character and gathers every enemy
                    // with that group_num.
                    int nearGroupNum = ObjectEnemy.GetNearEnemyGroupNum(gameObject);

                    foreach (GameObject obj in ObjectEnemy.GetCharacters())
                    {
                        CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
                        if (pCore.character_setting.group_num == nearGroupNum)
                        {
                            ret.Add(pCore);
                        }
                    }
                }
                break;
            case ComboSkillDefine.eTargetChar.TARGET_CHARA:
                if (HomingTarget != null)
                {
                    CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(HomingTarget);
                    ret.Add(pCore);
                }
                break;
        }

        return ret;
    }

    /// <summary>
    /// Picks the character with the lowest current HP. Only a strictly lower value replaces the
    /// current pick, so ties keep the earliest in the array. For example, HP [30, 20, 20] picks the
    /// second. An empty array returns null.
    /// </summary>
    CharacterCore GetLowerHPChr(GameObject[] ChrList)
    {
        CharacterCore pLowerHPChr = null;
        foreach (GameObject obj in ChrList)
        {
            CharacterCore pCore = ObjectCharacterTemp.GetTemp<CharacterCore>(obj);
            if (pLowerHPChr == null ||
                (pLowerHPChr.GaugeController.getHitpointIns().Value > pCore.GaugeController.getHitpointIns().Value))
            {
                pLowerHPChr = pCore;
            }
        }

        return pLowerHPChr;
    }
};
