/*
 * Runs an enemy's defeat sequence, rolls its treasure and coin drop, attaches animation events to
 * attack clips, and steers the direction arrow used for tap movement and targeting. DeathEnemy is
 * guarded by isDeathChecking and m_isDead. It waits for the quest menu, checks clear states and
 * calls treasure, then ends either in the DeathNormalCorutine knock-back or in a timed
 * deactivation. attachMotionEvent adds each clip's events once; at play time they call the attack
 * handlers in order, each recording its name in motionEventCalled, and AttackExitCheck calls
 * attackAnimFinalize when the motion stops. Hit-stop lowers the global Time.timeScale in
 * attackAnimStartHitview, and recoverTimescale and attackAnimEndHitview restore it. The direction
 * methods share directionObject, whose two arrow children are switched depending on whether an
 * enemy is locked on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// attacker may be null, and isSystemKill skips the waits, the treasure roll and the explosion
    /// effects. The knock-back ending is chosen only for a non-skill kill with a non-null attacker,
    /// no enemy skill patterns and weapon type NONE.
    /// </summary>
    private IEnumerator DeathEnemy(GameObject attacker, Action callback, bool isSystemKill = false)
    {
        // A start that arrives while another pass holds the flag leaves at once, without clearing
        // anything.
        if (isDeathChecking)
        {
            yield break;
        }
        isDeathChecking = true;
        // If the gauge still reports alive and this is not a system kill, everything below is
        // skipped and only the dead action info is removed at the end.
        if (m_GaugeController.isAlive() == false || isSystemKill)
        {
            //撃破アナウンス
            if (IsBoss || mIsKeyman)
            {
                SystemBase<BattleNavigationController>.Instance.AddMessage("E_DEAD", gameObject);
            }
            //死亡ボイス
            if (mWeaponAtkType.Equals(eWeaponAtkType.NONE) && character_setting.use_voice == true)
            {
                AudioClipsetting.play(AudioClipsetting.Call.on_death, this);
            }

            ObjectCharacterBase.DeadOfCharacter(gameObject,callback);
            StepLoaderController.ToDeath(gameObject);

            // Reset before treasure runs; treasure sets it true only for a graded box, and the
            // tutorial branch reads it further down.
            isDrop = false;

            //倒した方法
            bool is_skill_death = m_GaugeController.IsReceiveSkill();
            m_character_state_telegram.state = CharacterStateTelegram.State.Death;

            // A system kill does not wait. Otherwise the coroutine yields one frame per pass while
            // loop.Next() returns true, with the loop built on the check that the quest menu's
            // running flag is false.
            if (!isSystemKill)
            {
                var loop = new TryLoop().setMethod(() => APEvent_QuestMainMenu.Is_Character_Runing == false);
                while (loop.Next())
                {
                    yield return new WaitForEndOfFrame();
                }        
            }

            //アトラクションクリアに必要
            if (APEvent_QuestMainMenu.CheckClearStates(this))
            {
                APEvent_QuestMainMenu.PlayClearProduction(this, is_skill_death, ObjectCharacterTemp.GetTemp<CharacterCore>(attacker));
                yield break; 
            }
            // Clearing a wave only starts loading the next wave; the rest of the death processing
            // still runs.
            if (APEvent_QuestMainMenu.CheckWaveClearStates(this))
            {
                APEvent_QuestMainMenu.Event_Load_Next_Wave();
            }

            // Explosion-death characters play the damage05 motion in place of the death motion.
            if (character_setting.is_explosion_death)
            {
                AnimationPlay(m_motion_setting.damage05);
            }
            else
            {
                AnimationPlay(m_motion_setting.death);
            }

            //倒した後に移動して回収する処理なので隔離
            if (!isSystemKill)
            {
                treasure(m_character_setting.treasure_dropchoice, ObjectCharacterTemp.GetTemp<CharacterCore>(attacker));
            }

            //ボスはSE
            if(IsBoss)
            {
                CharacterCore coreplayer = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer);
                AudioClipsetting.play(AudioClipsetting.Call.break_boss, coreplayer);
            }

            //プレイヤーだった場合
            if (ObjectPlayer.IsMatchType(attacker))
            {
                ObjectCharacterTemp.GetTemp<CharacterCore>(attacker).CheckStatusUpAbility(AbilityDefine.eType.STATUS_UP_ENEMY_KILL);
                ObjectCharacterTemp.GetTemp<CharacterCore>(attacker).CheckCureAbility(AbilityDefine.eType.CURE_ENEMY_KILL);
            }

            if (!isSystemKill)
            {
                //バトル中なら爆発エフェクト
                //デフォルトの爆発ヒット方法を変えます
                string DeathTypeName = ParticleControllerGetter.death_style_name;
                if (IsBoss || mIsKeyman)
                {
                    DeathTypeName = ParticleControllerGetter.death_boss_style_name;
                }

                //スキルで死ぬ
                if (is_skill_death)
                {
                    yield return new WaitForSeconds(m_model_effect_setting.explosion_waittime);
                    ParticleController.View(gameObject, m_model_effect_setting.fx_finish, DeathTypeName);
                }
                //技で死ぬ
                else if (
                    mEnemySkillPatternTypeParamList.Count > 0
                    || mWeaponAtkType.Equals(eWeaponAtkType.NONE) == false
                    || attacker == null
                )
                {
                    yield return new WaitForSeconds(m_model_effect_setting.explosion_waittime);
                    ParticleController.View(gameObject, m_model_effect_setting.fx_death, DeathTypeName);
                }
            }

            ChangeShadowHideStatus(false);

            //チュートリアル用
            if (APEvent_PlayerGuide.isTutorialStage())
            {
                string checkId = ".PGuide_Tutorial_BattleFastDefeated";
                if (StepLoaderController.instance.dataclass.current == 2)
                    checkId = ".PGuide_Tutorial_BattleBasicWave2_End";

                //チェックしていない
                if (!APEvent_PlayerGuide.isClear(checkId))
                {
                    SystemBase<TutorialBattleController>.Instance.IsNotTap = false;
                    // The guide coroutines are started on the background frame, so they keep
                    // running after this character is deactivated.
                    LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(APEvent_QuestMainMenu._guideCall(checkId));
                }
                else
                {
                    bool is_drop_guide = false;
                    if (isDrop)
                    {
                        checkId = ".PGuide_Tutorial_BattleKeyEnemyDrop";
                        if (!APEvent_PlayerGuide.isClear(checkId))
                        {
                            LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(APEvent_QuestMainMenu._guideCall(checkId));
                            is_drop_guide = true;
                        }
                    }

                    //チェックしている
                    if (!is_drop_guide)
                    {
                        LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(DeathEnemy_GuideWait());
                    }
                }
            }

            // m_isDead makes this cleanup run at most once per character, even if DeathEnemy is
            // started again.
            if (m_isDead == false)
            {
                m_isDead = true;//２回は通らないように

                ForceEndAbnormalStatus(AbnormalStatusDefine.eType.ALL);

                //死んだらオーラをアボ〜ン
                ForceEndSelfAddAroundAura();
                ClearAroundAuraEft();

                ForceEndComboSkillType(ComboSkillDefine.eType.ALL);
                ForceEndComboSkill();
                // Every enemy death that reaches this block adds the fixed death bonus to the
                // storm gauge.
                SystemBase<StormGaugeController>.Instance.AddGauge(SystemBase<StormGaugeController>.Instance.ENEMY_DEATH_BONUS);

                if (IsBoss || mIsKeyman)
                {
                    SystemBase<ScreenMarkerController>.Instance.DestroyEnemyMarker(this);
                }
                ObjectCharacterBase.RemoveActionAll(name);
                // Cleared here, before the long waits, so a new DeathEnemy start is no longer
                // turned away by the first guard; m_isDead still blocks this block.
                isDeathChecking = false;

                ReleaseaAttackRangeObject();
                ReleaseSkillRangeObject();

                //撃破アニメーション
                //通常パターン
                if (
                    !is_skill_death
                    && mEnemySkillPatternTypeParamList.Count <= 0 
                    && mWeaponAtkType.Equals(eWeaponAtkType.NONE) 
                    && attacker != null
                )
                {
                    yield return StartCoroutine(DeathNormalCorutine(attacker));                
                }
                else
                {
                    if (!isSystemKill)
                    {
                        yield return new WaitForSeconds(m_model_effect_setting.death_waittime);
                    }
                    ObjectCharacterBase.InactiveOfCharacter(gameObject);
                    ChangeActive(false);
                }

                // The remaining-target counter drops by one only after the death animation has
                // finished.
                SystemBase<ParameterTargetNumber>.Instance.CountDownTargetNumber(1);

                //見つけて倒したギミックがあった場合
                //その後のM.B.Bレベルアップ対象なので外せない
                if (StepLoaderController.isGimmickBroken(gameObject))
                {
                    m_GaugeController.AddGimmickBroken();
                }

                // The extra second delays the removal of the dead action info below.
                yield return new WaitForSeconds(1f);
            }
        }

        // Reached on the still-alive path and after the death block, but not after the early exits
        // at the guard or the stage clear.
        ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_dead, name);
        isDeathChecking = false;
        yield break;
    }

    //撃破時演出無し
    private IEnumerator DeathNormalCorutine(GameObject attacker, bool isSystemKill = false)
    {
        //目標本位置
        SpinMoveSetting spin_move_setting = DevelopPlayerSettings.instance.deathSpinMoveSetting;
        float distance = spin_move_setting.Distance;

        //当たり判定を消す
        m_CapsuleCollider.enabled = false;
        m_TapCollider.enabled = false;

        // attacker must be non-null here; DeathEnemy calls this only when it is.
        m_Transform.LookAt(attacker.transform);
        Vector3 origin = transform.position;
        Vector3 direction = transform.forward * -1;
        Vector3 position = origin + direction * (distance - 1);

        Ray ray = new Ray(origin, direction);
        RaycastHit hit_info;
        if (SystemBase<BattleObjectController>.Instance != null && SystemBase<BattleObjectController>.Instance.floor_collider != null && SystemBase<BattleObjectController>.Instance.floor_collider.Raycast(ray, out hit_info, distance))
        {
            distance = hit_info.distance;
            position = origin + direction * hit_info.distance;
        }

        AnimationPlay(m_motion_setting.spin);
        yield return new WaitForSeconds(spin_move_setting.WaitTime);
        SpinMove(position, spin_move_setting.FirstSpeed, spin_move_setting.FirstEaseType);
        // on_reach is cleared after starting the move, and the loop below runs until it becomes
        // true again.
        on_reach = false;

        //エフェクト 飛ばされる
        int count = 0;	// spin_move_setting.MidRating で設定した距離に近づいた際
        string jointname = GetJointInfo("body");
        ParticleController particle_controller = ParticleController.View(m_Transform.FindChild(jointname).gameObject, "eff_cm_0455_00", "EFT_once");
        while (true)
        {
            // After the character has travelled more than MidRating of the distance, the first
            // tween is stopped and replaced by the second speed and ease. With distance 4 and
            // MidRating 0.5, the switch comes after 2 units; count keeps it from happening twice.
            if (Vector3.Magnitude(origin - m_Transform.position) > distance * spin_move_setting.MidRating && count == 0)
            {
                iTween.Stop(gameObject);
                SpinMove(position, spin_move_setting.SecondSpeed, spin_move_setting.SecondEaseType); // 既存タスクを破棄して新たに iTween を開始する
                count = 1;	// 複数回処理しない
            }

            if (on_reach == true)
            {
                break;
            }
            // Yielding a value other than a wait instruction resumes the loop on the next frame.
            yield return true;
        }
        // Once the move ends, the blow-away effect is stopped, the model is hidden and the
        // explosion plays at the core joint.
        particle_controller.ForcingEnd();
        //透明に
        ChangeHideStatus(false, true);

        //爆発
        jointname = GetJointInfo("core");
        ParticleController.View(m_Transform.FindChild(jointname).gameObject, "eff_cm_0454_00", "EFT_once");

        //撃破演出が消えるのを待ってから非表示
        yield return new WaitForSeconds(1f);
        ObjectCharacterBase.InactiveOfCharacter(gameObject);
        ChangeActive(false);
        yield break;
    }

    [ContextMenu("Debug_ToDeath")]
    void Debug_ClearCheck()
    {
        StepLoaderController.ToDeath(gameObject);
    }

    /// <summary>
    /// A player's death only increments the player death count. An enemy death increments the enemy
    /// count, then rolls gold, silver and bronze in that order: a grade drops when its rate exceeds
    /// the matching choice value. With gold 5 against choice 10, no gold; with silver 20 against
    /// 15, silver drops. If no grade drops, an item may drop and the coin effect is used. PvP
    /// battles and enemies with no drop rates get nothing.
    /// </summary>
    public void treasure(TreasureDropChoice choice,CharacterCore attackerCore)
    {
        //プレイヤーだった場合
        if (ObjectPlayer.IsMatchType(gameObject))
        {
            LocationEntityBase<Quest>.getInstance().ChallengeQuestData.player_death++;                    
            return;
        }
        else
        {
            LocationEntityBase<Quest>.getInstance().ChallengeQuestData.enemy_death++;
            ParameterWaveNum.refreshView();

            //アリーナとレート戦はドロップ無しに
            if (APEvent_Lobby_DungeonPvPTop.isPvPBattle() == true
                || m_character_setting.treasure_droprate == null)
            {
                return;
            }
        }

        // Stays none on the coin path, so DropProcess then receives coins with no box grade.
        TreasureBox.Grade kind = TreasureBox.Grade.none;

        string effectname = null;
        string audioname = null;

        if (m_character_setting.treasure_droprate.gold > choice.gold)
        {
            kind = TreasureBox.Grade.gold;
            effectname = m_character_setting.treasure_fx.gold;
            audioname = m_character_setting.treasure_fx.setting_name_gold;
            LocationEntityBase<Quest>.getInstance().StartCoroutine(DropItemNavi("T_GET_GLD"));
        }
        else if (m_character_setting.treasure_droprate.silver > choice.silver)
        {
            kind = TreasureBox.Grade.silver;
            effectname = m_character_setting.treasure_fx.silver;
            audioname = m_character_setting.treasure_fx.setting_name_silver;
            LocationEntityBase<Quest>.getInstance().StartCoroutine(DropItemNavi("T_GET_SLV"));
        }
        else if (m_character_setting.treasure_droprate.bronze > choice.bronze)
        {
            kind = TreasureBox.Grade.bronze;
            effectname = m_character_setting.treasure_fx.bronze;
            audioname = m_character_setting.treasure_fx.setting_name_bronze;
            LocationEntityBase<Quest>.getInstance().StartCoroutine(DropItemNavi("T_GET_BRZ"));
        }
        else
        {
            //default
            TreasureDroprate.DropItem item;

            // Set when the attacker is a CURE unit, or when its unit-type compatibility rate
            // against this enemy reaches the damage attribute rate; it is passed to isDropItem
            // with the item choice.
            bool is_caused_by_weakness = false;
            if (attackerCore != null)
            {
                if (attackerCore.mUnitType == BattleDefine.UNIT_TYPE.CURE)
                {
                    is_caused_by_weakness = true;
                }
                else if (MathStatus.GetUnitTypeCompatibleRateSimple(attackerCore, this) >= MathStatus.GetDamageAttributeRate())
                {
                    is_caused_by_weakness = true;
                }
            }

            if ((item = m_character_setting.treasure_droprate.isDropItem(choice.item, is_caused_by_weakness)) != null)
            {
                // A rolled item is dropped, and its recovery guide started, only while the quest
                // menu's isItemClear is false.
                if(LocationEntityBase<QuestMainMenu>.getInstance().isItemClear == false)
                {
                    Debug.Log("<color=#ffffff>drop item is ...{0}</color>", item.name);
                    item.Drop(transform);
                    LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(APEvent_QuestMainMenu._guideCall(".PGuide_Tutorial_DropRecoveryItem"));
                }               
            }

            //コイン
            effectname = m_character_setting.treasure_fx.coin;
            audioname = m_character_setting.treasure_fx.setting_name_coin;
        }

        // isDrop marks graded boxes only; item and coin-only drops leave it false.
        if (kind != TreasureBox.Grade.none)
        {
            isDrop = true;
            Debug.Log("drop treasure is ...{0}", kind);
        }

        float coin_up_value = 0f;
        // Takes the single highest GET_COIN_UP value across all player characters; values are not
        // summed.
        foreach (GameObject character in ObjectPlayer.GetCharacters())
        {
            CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(character);
            foreach (var ability in core.mSelfEffectiveAbilityList)
            {
                if (ability.Type == AbilityDefine.eType.GET_COIN_UP && coin_up_value < ability.Value01)
                {
                    coin_up_value = ability.Value01;
                }
            }
        }

        var dropcoin = m_character_setting.dropcoin;
        // A percentage bonus truncated to int when added: 100 coins with a value of 12.5 gives 112
        // coins.
        var bonus = dropcoin * (coin_up_value / 100);

        ParticleController.View(gameObject, effectname, audioname);
        SystemBase<DropTreasureController>.Instance.DropProcess(gameObject, (dropcoin + (int)bonus), kind, audioname);
    }

    /// <summary>
    /// Shows the drop message after one second. Callers start it on the Quest entity, so it belongs
    /// to that object and not to this character.
    /// </summary>
    private IEnumerator DropItemNavi(string index)
    {
        yield return new WaitForSeconds(1f);
        SystemBase<BattleNavigationController>.Instance.AddMessage(index);
        yield break;
    }

    public void DebugCharaChange()
    {
        if (DevelopPlayerSettings.instance.debugBattleSetting.Debug_Chara_Change == true)
        {
            count = DevelopPlayerSettings.instance.debugBattleSetting.Debug_Change_Deck_Chara_Number;
            toDeath(this, () => { });            
        }
    }

    /// <summary>
    /// Applies debug flags once each and then clears them. IsDead deals damage equal to max HP and
    /// starts death with no attacker. IsDying deals current HP minus one, e.g. 249 at 250 HP.
    /// </summary>
    public void UpdateDebug()
    {
        if (mBattleDebug.IsDead)
        {
            ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_damage, name);
            GaugeController.AddDamage((int)GaugeController.getHitpointIns().MaxValue);
            ObjectCharacterBase.AddActionInfo(BattleDefine._action_type_dead, name);
            StartCoroutine(death(null, () => { }));
            ObjectCharacterBase.RemoveActionInfo(BattleDefine._action_type_damage, name);
            mBattleDebug.IsDead = false;
        }

        if (mBattleDebug.IsKeyEnemyCamerawork)
        {
            if (IsBoss || IsKeyman)
            {
                Event_KeyEnemy_CameraWork();
            }
            mBattleDebug.IsKeyEnemyCamerawork = false;
        }

        if (mBattleDebug.IsDying)
        {
            GaugeController.AddDamage((int)GaugeController.getHitpointIns().Value - 1);
            mBattleDebug.IsDying = false;
        }
    }

    bool Debug_motionEvent
    {
        get { return DevelopPlayerSettings.instance.Debug_motionEvent; }
    }

    /// <summary>
    /// Adds attack events to a clip only once. Clips already in the shared AnimationEventManager
    /// list are skipped, so characters sharing a clip share one set of events. Storm attacks use
    /// attackAnimHit, which can start hit-stop; other attacks use attackAnimHitMinimum, which never
    /// does.
    /// </summary>
    void attachMotionEvent(GameObject target, AttackSetting attack_setting,bool is_storm = false)
    {
        //テスト関数
        string name = GetClip(attack_setting.motion);
        if (target.animation[name] == null)
        {
            Debug.LogWarning("not hove animation clip! \n ...name {0}/ at {1}", name, gameObject);
            return;
        }
        AnimationClip clip = target.animation[name].clip;
        if (AnimationEventManager.Instance.clips.Contains(clip))
        {
            Debug.Log("deplicate animation clip \n ...name {0}/ at {1}/ clip:{2}", name, gameObject, clip);
            return;
        }
        AnimationEventManager.Instance.clips.Add(clip);

        // Hit time in seconds: if _battle_frame_time were 1/30, hit_frame 12 would fire at 0.4 s.
        float freamtime = attack_setting.hit_frame * BattleDefine._battle_frame_time;


        // Logs the hit time and two hit-stop end estimates built from the hit-stop count, the time
        // scale and the target frame time.
        if (Debug_motionEvent)
        {
            Debug.Log("[!] Attach Motion Event \n time {0} // {1} // {2}// {3}// {4}",
                        gameObject,
                        freamtime,
                        m_motion_setting.get_hitstopcount + "*" + m_motion_setting.get_hittimescale + " * " + 1f / Application.targetFrameRate,
                        freamtime + m_motion_setting.get_hitstopcount * m_motion_setting.get_hittimescale * (1f / Application.targetFrameRate),
                        freamtime + m_motion_setting.get_hitstopcount * (1f / Application.targetFrameRate)
                    );
        }

        //これは確実に必要
        {
            AnimationEvent MoveEvent = new AnimationEvent();
            MoveEvent.functionName = motionEventName.attackAnimStart.ToString();
            MoveEvent.time = 0;
            // The start event at time 0 resets motionEventCalled and starts the exit watcher, so
            // every later event relies on it.
            clip.AddEvent(MoveEvent);
        }

        //ストームモードだったときは攻撃範囲外でも当たるように
        {
            //ストーム用
            if (is_storm)
            {
                {
                    AnimationEvent MoveEvent = new AnimationEvent();
                    MoveEvent.functionName = motionEventName.attackAnimHit.ToString();
                    MoveEvent.time = freamtime;
                    clip.AddEvent(MoveEvent);
                }

                //攻撃開始フレームで上書きされた演出
                if (attack_setting.attack_start_fxs != null && 0 < attack_setting.attack_start_fxs.Length)
                    //ヒットした瞬間に演出を出す
                    for (int num = 0; num < attack_setting.attack_start_fxs.Length; num++)
                    {
                        //カスタム型をユニティの型に落とし込む
                        FxSettings fxdata = attack_setting.attack_start_fxs[num];

                        AnimationEvent MoveEvent = new AnimationEvent();
                        MoveEvent.functionName = motionEventName.attackEffectview.ToString();
                        MoveEvent.time = fxdata.getTime;
                        MoveEvent.intParameter = num;
                        clip.AddEvent(MoveEvent);
                    }
            }
            else
            {
                ///①入力開始後の1フレームにget_hitstopcount分のtime.scaleを掛ける
                {
                    //当たり判定全体
                    AnimationEvent MoveEvent = new AnimationEvent();
                    MoveEvent.functionName = motionEventName.attackAnimHitMinimum.ToString();
                    MoveEvent.time = freamtime;
                    clip.AddEvent(MoveEvent);
                }

                //攻撃開始フレームで上書きされた演出
                if (attack_setting.attack_start_fxs != null && 0 < attack_setting.attack_start_fxs.Length)
                    //ヒットした瞬間に演出を出す
                    for (int num = 0; num < attack_setting.attack_start_fxs.Length; num++)
                    {
                        //カスタム型をユニティの型に落とし込む
                        FxSettings fxdata = attack_setting.attack_start_fxs[num];

                        AnimationEvent MoveEvent = new AnimationEvent();
                        MoveEvent.functionName = motionEventName.attackEffectview.ToString();
                        MoveEvent.time = fxdata.getTime;
                        MoveEvent.intParameter = num;
                        clip.AddEvent(MoveEvent);
                    }
            }



            //攻撃音
            if (attack_setting.attack_sounds != null && 0 < attack_setting.attack_sounds.Length)
                for (int num = 0; num < attack_setting.attack_sounds.Length; num++)
                {
                    SoundSettings sd = attack_setting.attack_sounds[num];
                    // A sound is scheduled at hit time plus its call time, and dropped if that is
                    // past the clip's end: 0.4 + 0.3 against a 0.6 s clip is skipped.
                    if (freamtime + sd.call_time < clip.length)
                    {
                        AnimationEvent MoveEvent = new AnimationEvent();
                        MoveEvent.functionName = motionEventName.attackSoundCall.ToString();
                        MoveEvent.time = freamtime + sd.call_time;
                        MoveEvent.intParameter = num;
                        clip.AddEvent(MoveEvent);
                    }
                }
        }
    }

    /// <summary>
    /// Starts a fresh motionEventCalled list for each attack and keeps the exit-check coroutine in
    /// AttackExitCheckCorutine.
    /// </summary>
    private void attackAnimStart()
    {
        //使用されたイベント名をリセット
        motionEventCalled = new List<motionEventName>();

        //ポーズボタンを押したときのデバッグ表示
        if (Debug_motionEvent)
        {
            // With motion debugging on, a state view component is attached; attackAnimFinalize
            // removes it.
            gameObject.AddComponent<Develop_AnimationStateView>().state = this.animation[GetClip(m_attack_setting.motion)];
        }

        
        if (Debug_motionEvent)
        {
            Debug.LogWarning("0.call AttackStart {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }
        motionEventCalled.Add(motionEventName.attackAnimStart);

        AttackExitCheckCorutine = AttackExitCheck();
        StartCoroutine(AttackExitCheckCorutine);
    }

    /// <summary>
    /// Runs the hit process with no hit-stop, but records the same attackAnimHit name as the storm
    /// handler.
    /// </summary>
    private void attackAnimHitMinimum()
    {
        if (Debug_motionEvent)
        {
            Debug.LogWarning("1.call AttackHit {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }
        _AttackHitProcess();
        motionEventCalled.Add(motionEventName.attackAnimHit);
    }

    private void attackAnimHit()
    {
        if (Debug_motionEvent)
        {
            Debug.LogWarning("1.call AttackHit {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }
        // Hit-stop follows only if the hit process returns true, the character is a player and no
        // non-control state is active.
        bool skip = _AttackHitProcess();
        motionEventCalled.Add(motionEventName.attackAnimHit);

        //プレイヤーかつ通常時のみ
        if (skip && ObjectPlayer.IsMatchType(gameObject) && m_non_control_state_telegram.state.Equals(NonControlStateTelegram.State.None))
        {
            attackAnimStartHitview();
        }
    }

    /// <summary>
    /// Hit-stop lowers the global Time.timeScale, so every object slows down, and turns on the
    /// camera blur. recoverTimescale then counts get_hitstopcount down and calls
    /// attackAnimStartHitview_called, which ends the hit-stop.
    /// </summary>
    private void attackAnimStartHitview()
    {
        if (Debug_motionEvent)
        {
            Debug.LogWarning("2.call start {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }

        Time.timeScale = m_motion_setting.get_hittimescale;

        //画面エフェクト
        CameraController.Blar(true);

        StartCoroutine(recoverTimescale(attackAnimStartHitview_called, m_motion_setting.get_hitstopcount));
        AudioClipsetting.play(AudioClipsetting.Call.hit_impact, this);
    }

    private void attackAnimStartHitview_called()
    {
        motionEventCalled.Add(motionEventName.attackAnimStartHitview);
        attackAnimEndHitview();
    }

    //攻撃開始フレームで上書きされた演出
    private void attackEffectview(int num)
    {
        // num is the index from attachMotionEvent, so the attack setting in effect at play time
        // must have the same effect list.
        FxSettings fx_data = m_attack_setting.attack_start_fxs[num];
        //演出
        CallEffect(fx_data, gameObject, m_target_object);

        motionEventCalled.Add(motionEventName.attackEffectview);
    }

    //攻撃開始フレームで上書きされた演出
    private void attackSoundCall(int num)
    {
        // An index past the current sound list is ignored.
        if (m_attack_setting.attack_sounds == null || m_attack_setting.attack_sounds.Length <= num)
        {
            return;
        }
          
        SoundSettings sound_settings = m_attack_setting.attack_sounds[num];
        AudioClipsetting.play(sound_settings.clip_name, this, sound_settings.is_loop);

        //LoopSEService
        if (sound_settings.is_loop)
        {
            // A looping sound gets a Timer component that calls stopSeLoop after loop_time.
            Timer timer = gameObject.AddComponent<Timer>();
            timer.WaitForCallback(sound_settings.loop_time, () => 
            {
                AudioClipsetting.stopSeLoop();
            });
        }
        
        motionEventCalled.Add(motionEventName.attackSoundCall);
    }

    /// <summary>
    /// If the start-hitview step has not been recorded yet, the method re-invokes itself after a
    /// short delay. Otherwise it restores the quest menu's time scale and turns the blur off.
    /// </summary>
    private void attackAnimEndHitview()
    {
        if (motionEventCalled.Contains(motionEventName.attackAnimStartHitview) == false)
        {
            if (Debug_motionEvent)
            {
                Debug.LogWarning("call skiped at attackAnimEndHitview");
            }
            Invoke("attackAnimEndHitview", Time.unscaledDeltaTime * Time.timeScale);
            return;
        }
        
        if (Debug_motionEvent)
        {
            Debug.LogWarning("3.call end {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }
        Time.timeScale = LocationEntityBase<QuestMainMenu>.getInstance().timeScale;

        //画面エフェクト
        CameraController.Blar(false);

        motionEventCalled.Add(motionEventName.attackAnimEndHitview);
    }

    /// <summary>
    /// Restores the time scale again, so an attack that ends mid-hit-stop does not leave the game
    /// slowed, then starts the end processing.
    /// </summary>
    private void attackAnimFinalize()
    {
        Time.timeScale = LocationEntityBase<QuestMainMenu>.getInstance().timeScale;
        if (Debug_motionEvent)
        {
            Debug.LogWarning("4.call AttackCoroutineTo {0}: {1}: {2}", Time.frameCount, name, Time.time);
        }

        AttackEndProcessingCorutine = AttackEndProcessing();
        StartCoroutine(AttackEndProcessingCorutine);


        //ポーズ用スクリプトの削除
        Develop_AnimationStateView ss = gameObject.GetComponent<Develop_AnimationStateView>();
        if (ss != null)
        {
            Destroy(ss);
        }
        motionEventCalled.Add(motionEventName.attackAnimFinalize);
    }

    //モーションの終了をチェックする
    IEnumerator AttackExitCheck()
    {
        UseJudgeRangeObject();
        if (JudgeRangeCollider != null && mWeaponAtkType.Equals(eWeaponAtkType.NONE) == false)
        {
            JudgeRangeCollider.renderer.enabled = true;
        }

        while(true)
        {

            yield return true;
            // The loop keeps waiting while m_isRunning is false. It ends only once m_isRunning is true
            // and the attack motion has stopped playing.
            if (m_isRunning == false)
            {
                continue;
            }
            if (CheckPlayMotion(m_attack_setting.motion) == true)
            {
				continue; 
			}
			break;
		}
		
        attackAnimFinalize();
    }

    /// <summary>
    /// counter is measured in frames at the target frame rate, using unscaled time. Each frame
    /// subtracts targetFrameRate divided by the actual frame rate. At a target of 60 and a real 30
    /// fps, 2 comes off per frame, so a count of 6 ends after 3 frames.
    /// </summary>
    IEnumerator recoverTimescale(Action functionname,float counter)
    {
        while (counter > 0)
        {
            //速度差異
            //unity演出モードを非アクティブにしてないから
            var accuracy = Application.targetFrameRate / (1.0f / Time.unscaledDeltaTime);
            counter -= accuracy;
            yield return true;
        }
        functionname();
    }

    /// <summary>
    /// With no stored container, the getter falls back to the field's current touch position. The
    /// setter creates the container when needed, and mTapmovePositionReset drops it so the fallback
    /// applies again.
    /// </summary>
    private Vector3 mTapmovePosition
    {
        get
        {
            return _mTapmovePositionContainer == null ? FieldInterface.getInstance().touch_position : _mTapmovePositionContainer.pos;
        }
        set
        {
            if (_mTapmovePositionContainer == null)
                _mTapmovePositionContainer = new TapmovePositionContainer();
            _mTapmovePositionContainer.pos = value;
        }
    }

    private void mTapmovePositionReset()
    {
        _mTapmovePositionContainer = null;
    }

    /// <summary>
    /// Drops any target and resets the state. An ending input only sets the facing toward the tap
    /// move position and returns null; otherwise the move status from TapMoveUpdate is returned.
    /// </summary>
    public TapMoveStatus InputTargetPosition(bool isEnd, Action callback)
    {
        m_target_object = null;
        m_target_decide = true;
        m_character_state_telegram.state = CharacterStateTelegram.State.None;

        if (isEnd)
        {
            SetDirection(TapMoveInit(null, callback).movepos);
            return null;
        }

        return TapMoveUpdate(TapMoveInit(null, callback));
    }

    /// <summary>
    /// Follows a locked enemy only after release, and stops moving once that enemy's gauge reports
    /// dead. The direction set here is not normalized, unlike in SetDirection.
    /// </summary>
    private void UpdateDirectionObject()
    {
        if (directionObject != null && directionObject.isRelease == true)
        {
            if (directionObject.enemy_gauge != null && directionObject.enemy_gauge.isAlive() == false)
            {
                MoveStop();
                return;
            }

            m_direction = directionObject.position - m_Transform.position;
            SetDirectionObjectTargetPosition(directionObject.position);
        }
    }

    public bool isDirectionOfEnemy
    {
        get
        {
            return directionObject != null && directionObject.targeteffect;
        }
    }

    /// <summary>
    /// Does nothing without a direction object. Otherwise the previous enemy is cleared first, then
    /// enemy, which must be non-null, is stored and the arrows switch to the on-target one.
    /// </summary>
    public void SetDirectionOfEnemy(GameObject enemy, GameObject effect = null)
    {
        if (directionObject != null)
        {
            UnsetDirectionOfEnemy();

            directionObject.enemy = enemy.transform;
            directionObject.Allow_no_target.SetActive(false);
            directionObject.Allow_on_target.SetActive(true);
        }
    }

    /// <summary>
    /// Works only while the on-target arrow is active, i.e. after SetDirectionOfEnemy. The gauge
    /// fetched here is what UpdateDirectionObject checks for the enemy's death.
    /// </summary>
    public void SetTargetEnemy(GameObject effect)
    {
        if (directionObject != null && directionObject.Allow_on_target.activeSelf == true)
        {
            directionObject.enemy_gauge = ObjectCharacterTemp.GetTemp<GaugeController>(directionObject.enemy.gameObject);
            SystemBase<AudioManager2>.Instance.ReqSE("se_Rockon");

            //向き固定
            m_Transform.LookAt(directionObject.enemy);
        }
    }

    public void SetNoTarget()
    {
        m_target_object = null;
    }

    public void SetDirectionIsRelease()
    {
        if (directionObject != null)
        {
            directionObject.isRelease = true;
        }
    }

    /// <summary>
    /// Replaces any previous arrow, destroying its root. The effect must have both arrow children,
    /// or the FindChild results have no gameObject to read; the on-target arrow starts hidden.
    /// </summary>
    public void SetDirectionObject(GameObject effect, string node, Vector3 pos)
    {
        ClearDirectionObject();

        DirectionObjectData data = new DirectionObjectData();
        data.root = effect.transform;
        data.target = data.root.Find(node);
        data.Allow_no_target = effect.transform.FindChild("eff_cm_move00_b").gameObject;
        data.Allow_on_target = effect.transform.FindChild("eff_cm_move01_b").gameObject;
        data.Allow_on_target.SetActive(false);
        directionObject = data;
        SetDirectionObjectTargetPosition(pos);
    }

    /// <summary>
    /// After release with a locked enemy, the enemy's position replaces pos. The root is placed on
    /// the character and faced toward pos, and the target node is moved onto it.
    /// </summary>
    public void SetDirectionObjectTargetPosition(Vector3 pos)
    {
        if (directionObject != null && directionObject.root && directionObject.target)
        {
            if (directionObject.enemy != null && directionObject.isRelease == true)
            {
                pos = directionObject.enemy.position;
            }
            directionObject.root.transform.position = transform.position;
            directionObject.root.transform.LookAt(pos);
            directionObject.target.transform.position = pos;
        }
    }

    /// <summary>
    /// Clears the movement direction, releases any enemy lock, then destroys the arrow root and
    /// drops the data.
    /// </summary>
    public void ClearDirectionObject()
    {
        ClearDirection();
        if (directionObject != null)
        {
            UnsetDirectionOfEnemy();

            if (directionObject.root != null)
            {
                Destroy(directionObject.root.gameObject);
            }
            directionObject = null;
        }
    }

    /// <summary>
    /// Destroys the target effect and returns the arrows to the no-target state, keeping the arrow
    /// object itself.
    /// </summary>
    public void UnsetDirectionOfEnemy()
    {
        if (directionObject != null)
        {
            directionObject.enemy = null;
            directionObject.enemy_gauge = null;
            if (directionObject.targeteffect)
                Destroy(directionObject.targeteffect);
            directionObject.targeteffect = null;

            if (directionObject.Allow_no_target != null)
            {
                directionObject.Allow_no_target.SetActive(true);
            }
            if (directionObject.Allow_on_target != null)
            {
                directionObject.Allow_on_target.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike UpdateDirectionObject, this stores a unit direction toward the input point.
    /// </summary>
    public void SetDirection(Vector3 input_position)
    {
        ClearDirection();
        m_direction = (input_position - m_Transform.position).normalized;
        SetDirectionObjectTargetPosition(input_position);
    }

    /// <summary>
    /// Shows or hides only the arrow for the current mode: the on-target arrow when an enemy is
    /// set, the no-target arrow otherwise.
    /// </summary>
    void ChangeAllowHideStatus(bool is_active)
    {
        //ターゲット透明化
        if (directionObject == null)
        {
            return;
        }
        else if (directionObject.enemy != null)  //エネミーに向けている場合
        {
            if (directionObject.Allow_on_target != null)
            {
                directionObject.Allow_on_target.SetActive(is_active);
            }
        }
        else//マップに向けている場合
        {
            if (directionObject.Allow_no_target != null)
            {
                directionObject.Allow_no_target.SetActive(is_active);
            }
        }
    }

    public void ClearDirection()
    {
        m_direction = Vector3.zero;//ここをやらないと矢印も動いてしまう
        // StopCoroutine with a string stops only coroutines started by that same name string.
        StopCoroutine("UpdateMoveCoroutine");
    }

    /// <summary>
    /// A player input beyond range_distance is ignored: with range 5 and a point 6 away, nothing
    /// happens. Enemy calls skip the range check and the enable check. IsFromTheir skills keep the
    /// range collider on the character, turned toward the point; the others move it onto the point.
    /// </summary>
    public void InputPositionOfSkill(Vector3 input_position, bool call_by_enemy = false)
    {
        float distance = m_skill_setting.range_distance;

        if (call_by_enemy == false && Vector3.Distance(m_Transform.position, input_position) > distance)
        {
            return;
        }

        // The point is flattened to ground height, so LookAt only turns the character around the
        // vertical axis when it also stands at height zero.
        input_position.y = 0.0f;

        if (IsFromTheir)
        {
            m_Transform.LookAt(input_position);
            SkillRangeCollider.transform.position = m_Transform.position;  //範囲の当たり判定はキャラクターを中心に考える
            SkillRangeCollider.transform.LookAt(input_position);  //向きを変える
        }
        else
        {
            m_Transform.LookAt(input_position);  //向かせて
            SkillRangeCollider.transform.position = input_position;
        }

        if (call_by_enemy == false)
        {
            StartCoroutine(SkillEnabeldCheck());
        }
    }
}
