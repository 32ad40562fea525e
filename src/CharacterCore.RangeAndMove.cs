/*
 * Moves and turns a battle character through wave transitions, sets up and places the attack,
 * skill and touch range colliders, and finds the first live opponent inside the active range.
 * Tween-based moves hand completion to OnReach or OnReachByTween, which run and clear the stored
 * on_reach_action. UpdatePlayerMove runs one frame of player control: it attacks when something is
 * in range, otherwise it walks along the direction object or toward m_target_object. PushUpdate
 * separates overlapping characters and walls, and the remaining methods copy abnormal statuses and
 * restore icon state when a battle resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class CharacterCore : MonoBehaviour
{
    /// <summary>
    /// Turns only when the weapon attack type is NONE, and otherwise leaves the rotation alone;
    /// TurnCorutine reads the yaw this leaves behind, so for other weapon types it turns toward the
    /// current heading.
    /// </summary>
    public void LookAtTarget(Vector3 target)
    {
        if(mWeaponAtkType.Equals(eWeaponAtkType.NONE))
        {
            m_Transform.LookAt(target);
        }
    }

    /// <summary>
    /// Walks the character out of the cleared wave to a spot offset by telegram.outtargetpos from
    /// where it stands. A helper GameObject marks that spot and is created only when missing.
    /// Unity's overloaded null check reports a destroyed object as null, so after the completion
    /// callback destroys it, the next call builds a new one.
    /// </summary>
    public void PlayWaveClear(CharacterCore_PlayWaveTelegram telegram)
    {
        // The transform is cached before TurnCorutine and MoveTween read m_Transform.
        m_Transform                 = transform;
        current_playwave_status     = playWaveStatus.PlayWaveClear;
        if(toposition == null)
        {
            toposition = FactoryPrefab.Initialize(new GameObject(":toposition"), LocationEntityBase<Quest>.getInstance().gameObject);
        }
        toposition.transform.position = transform.position + telegram.outtargetpos;
        StartCoroutine(TurnCorutine(telegram.turnframe, toposition.transform.position));
        // The status check keeps a late tween completion from resetting a character that has since
        // been moved on to another wave state, for example by PlayPreWaveStart.
        System.Action onClear = () =>
        {
            if(current_playwave_status == playWaveStatus.PlayWaveClear)
            {
                PlayIdle();
                current_playwave_status = playWaveStatus.ready;
                Destroy(toposition);
            }
        };
        // With a null motion, MoveTween plays the default move animation. It also destroys any
        // running iTween on this object first.
        MoveTween(toposition.transform.position, telegram.movespeed, iTween.EaseType.linear, onClear, null);
    }

    /// <summary>
    /// Spreads a turn over turnframe frames: it reads the target yaw from LookAtTarget, zeroes all
    /// rotation, then adds yaw/turnframe each frame. With a yaw of 90 and turnframe 3 the steps are
    /// 30, 60, 90. Unity reports eulerAngles.y in the 0–360 range, so a left turn of 90 degrees
    /// arrives as 270 and is stepped the long way.
    /// </summary>
    IEnumerator TurnCorutine(int turnframe, Vector3 turn_position)
    {
        LookAtTarget(turn_position);
        float turn_angle            = m_Transform.eulerAngles.y;
        m_Transform.eulerAngles     = Vector3.zero;
        for(int i = 0; i < turnframe; i++)
        {
            yield return true;
            m_Transform.eulerAngles += Vector3.up * turn_angle / (float)turnframe;
        }
        // Snaps to the exact yaw when stepping leaves a float remainder, and also when turnframe
        // is 0 and the loop never ran.
        if(!m_Transform.eulerAngles.y.Equals(turn_angle))
        {
            m_Transform.eulerAngles = Vector3.up * turn_angle;
        }
    }

    /// <summary>
    /// Tweens back to m_init_position and then cross-fades to idle after telegram.waittime. The
    /// callback acts only when the status is PlayWaveStart, which PlayPreWaveStart sets, so that
    /// call must come first.
    /// </summary>
    public void PlayWaveStart(CharacterCore_PlayWaveTelegram telegram)
    {
        Vector3 startPos            = m_init_position;
        System.Action onStart = () =>
        {
            if(current_playwave_status == playWaveStatus.PlayWaveStart)
            {
                AnimationWaitCrossFade(m_motion_setting.idle, telegram.waittime, false);
                // Forces the exact home position once the tween ends.
                transform.localPosition = m_init_position;
                current_playwave_status = playWaveStatus.ready;
            }
        };
        MoveTween(startPos, telegram.movespeed, iTween.EaseType.linear, onStart, m_motion_setting.brake);
    }

    /// <summary>
    /// Places the character off its home spot by telegram.intargetpos, faces home, and starts the
    /// move animation. This marks the wave-start state that PlayWaveStart's completion callback
    /// checks.
    /// </summary>
    public void PlayPreWaveStart(CharacterCore_PlayWaveTelegram telegram)
    {
        m_Transform                 = transform;
        AnimationPlay(m_motion_setting.move, false);
        current_playwave_status     = playWaveStatus.PlayWaveStart;
        transform.localPosition     = m_init_position + telegram.intargetpos;
        LookAtTarget(m_init_position);
    }

    /// <summary>
    /// Resets rotation to face along world axes and picks the win motion for the targeted
    /// character, or idle for any other.
    /// </summary>
    public void PlayWaveClear(bool is_target)
    {
        m_Transform.eulerAngles = Vector3.zero;
        if(is_target)
        {
            AnimationPlay(m_motion_setting.wave_win, false);
        }
        else
        {
            AnimationPlay(m_motion_setting.idle, false);
        }
    }

    /// <summary>
    /// Shows the enemy-group marker on the animator controller when this character's group matches
    /// groupnum, and hides it otherwise. A shown marker is hidden after show_enemygroup_time by a
    /// Timer component, and each matching call adds another Timer. Without an animator controller
    /// the call does nothing.
    /// </summary>
    void Show_EnemyGroup(int groupnum)
    {
        ECC_Animator_Controll_Character anim = ObjectCharacterTemp.GetTemp<ECC_Animator_Controll_Character>(gameObject);
        if(anim == null){ return; }
        if(m_character_setting.group_num == groupnum)
        {
            anim.setBool(show_enemygroup_key);
            anim.gameObject.AddComponent<Timer>().WaitForCallback(show_enemygroup_time, () =>
            {
                anim.setBool(hidden_enemygroup_key);
            });
        }
        else
        {
            anim.setBool(hidden_enemygroup_key);
        }
    }
    /// <summary>
    /// These three properties read the shared developer settings on every access, so changes to
    /// those settings apply at once.
    /// </summary>
    static float show_enemygroup_time
    {
        get { return DevelopPlayerSettings.instance.battleShowEnemyGroupSetting.show_enemygroup_time; }
    }
    static ECC_Animator_Controll_Character.types show_enemygroup_key
    {
        get { return DevelopPlayerSettings.instance.battleShowEnemyGroupSetting.show_enemygroup_key; }
    }
    static ECC_Animator_Controll_Character.types hidden_enemygroup_key
    {
        get { return DevelopPlayerSettings.instance.battleShowEnemyGroupSetting.hidden_enemygroup_key; }
    }

    /// <summary>
    /// Compares against the character recorded by the last CheckCharacterOnJudgeRange, which clears
    /// that field before each search.
    /// </summary>
    bool IsJudgeCharacter(GameObject target)
    {
        if(m_judge_character == null){ return false; }
        return m_judge_character.Equals(target);
    }

    /////////////////////////
    //Range
    /////////////////////////
    public Collider JudgeRangeCollider
    {
        // Picks the collider by the same three-way test UseJudgeRangeObject uses. The two tests
        // must stay identical, or the collider returned will not be the one that was positioned.
        get
        {
            if( ObjectPlayer.IsMatchType(gameObject) && m_target_object == null
            && directionObject != null && directionObject.enemy == null)
            {
                return TouchRangeCollider;
            }
            if( m_is_skill )
            {
                return SkillRangeCollider;
            }
            return AttackRangeCollider;
        }
    }
    /// <summary>
    /// Returns null both when no range key is known and when no collider has been acquired for that
    /// key yet.
    /// </summary>
    public Collider AttackRangeCollider
    {
        get
        {
            if(attack_range == null || !AttackRangeColliderList.ContainsKey(attack_range))
            {
                return null;
            }
            return AttackRangeColliderList[attack_range];
        }
    }
    public Collider SkillRangeCollider
    {
        get
        {
            return m_SkillRangeCollider;
        }
    }
    public Collider TouchRangeCollider
    {
        get
        {
            return m_TouchRangeCollider;
        }
    }
    /// <summary>
    /// For players the key is taken from the unit type once and then cached. For other characters
    /// it follows m_attack_setting.range_object and refreshes whenever that changes. For WALL
    /// weapons the cached value is returned untouched, which may still be null.
    /// </summary>
    public string attack_range
    {
        get
        {
            if( ObjectPlayer.IsMatchType(gameObject) )
            {
                if(string.IsNullOrEmpty(m_attack_range))
                {
                    m_attack_range      = UnitTypeStatus.GetRangeObject(mUnitType);
                }
            }
            else if(!mWeaponAtkType.Equals(eWeaponAtkType.WALL)){
                if(string.IsNullOrEmpty(m_attack_range) || !m_attack_range.Equals(m_attack_setting.range_object))
                {
                    m_attack_range      = m_attack_setting.range_object;
                }
            }
            return m_attack_range;
        }
    }
    /// <summary>
    /// Vector3.zero marks "not yet set". A player's size is converted from the unit-type value
    /// once, but a zero result gets recomputed on every access. Other characters always end up with
    /// m_attack_setting.getRangeSize.
    /// </summary>
    public Vector3 attack_range_size
    {
        get
        {
            if( ObjectPlayer.IsMatchType(gameObject) )
            {
                if(m_attack_range_size.Equals(Vector3.zero))
                {
                    m_attack_range_size = MyRefretion.convertVector3( UnitTypeStatus.GetAttackRangeSize(mUnitType) );
                }
            }
            else if(m_attack_range_size.Equals(Vector3.zero) || !m_attack_range_size.Equals(m_attack_setting.getRangeSize))
            {
                m_attack_range_size = m_attack_setting.getRangeSize;
            }
            return m_attack_range_size;
        }
    }

    /// <summary>
    /// Positions whichever range collider JudgeRangeCollider will return, using the same conditions
    /// in the same order.
    /// </summary>
    public void UseJudgeRangeObject()
    {
        if( ObjectPlayer.IsMatchType(gameObject) && m_target_object == null
        && directionObject != null && directionObject.enemy == null)
        {
            UseTouchRangeObject();
        }
        else if( m_is_skill )
        {
            UseSkillRangeObject();
        }
        else
        {
            UseAttackRangeObject();
        }
    }

    /// <summary>
    /// Acquires one attack collider per range key from ColliderController and keeps it in
    /// AttackRangeColliderList. It then moves the collider to this character, offset in its local
    /// x/z, and scales it.
    /// </summary>
    public void UseAttackRangeObject()
    {
        if(m_attack_setting == null)
        {
            return;
        }
        if(!AttackRangeColliderList.ContainsKey(attack_range))
        {
            AttackRangeColliderList.Add(attack_range, ColliderController.Instance.UseCollider(attack_range, m_GameObject, "attack"));
        }
        if(AttackRangeCollider == null)
        {
            Debug.LogWarning("{0} {1}: {2} is nothing", name, m_character_setting.mdl_name, attack_range);
            return;
        }
        Vector3 pos = m_Transform.position;
        if(!string.IsNullOrEmpty(m_attack_setting.range_offset))
        {
            Vector3 attackE = m_attack_setting.getRangeOffset;
            if(!attackE.Equals(Vector3.zero))
            {
                // Only x and z of the offset apply, along the character's right and forward. An
                // offset of (1,0,2) while facing world +Z moves the collider by (1,0,2).
                pos += (m_Transform.right * m_attack_setting.getRangeOffset.x + m_Transform.forward * m_attack_setting.getRangeOffset.z);
            }
        }
        AttackRangeCollider.transform.position      = pos;
        AttackRangeCollider.transform.eulerAngles   = m_Transform.eulerAngles;
        Vector3 ac = attack_range_size;
        // Only the horizontal axes are scaled. A size of (2,1,4) with a rate of 1.5 becomes
        // (3,1,6).
        ac.x = ac.x * m_character_setting.getAttackRangeRate;
        ac.z = ac.z * m_character_setting.getAttackRangeRate;
        AttackRangeCollider.transform.localScale    = ac;        
    }
    /// <summary>
    /// Releases the collider under the current attack_range key, so it must run before that key
    /// changes.
    /// </summary>
    public void ReleaseaAttackRangeObject()
    {
        if(m_attack_setting != null){
            ColliderController.Instance.ReleaseCollider(attack_range, m_GameObject, "attack");
        }
    }
    /// <summary>
    /// The skill collider is acquired once and cached. Later calls reuse it even if
    /// m_skill_setting.range_object names a different one. Unlike the attack collider, it copies
    /// local rotation and its size is not scaled by the attack-range rate.
    /// </summary>
    public void UseSkillRangeObject()
    {
        if(m_SkillRangeCollider == null)
        {
            m_SkillRangeCollider = ColliderController.Instance.UseCollider(m_skill_setting.range_object, m_GameObject, "skill");
        }
        Vector3 pos = m_Transform.position;
        
        if(!string.IsNullOrEmpty(m_skill_setting.range_offset))
        {
            Vector3 attackE = m_skill_setting.getRangeOffset;
            if(!attackE.Equals(Vector3.zero))
            {
                pos += (m_Transform.right * m_skill_setting.getRangeOffset.x + m_Transform.forward * m_skill_setting.getRangeOffset.z);
            }
        }
        m_SkillRangeCollider.transform.position         = pos;
        m_SkillRangeCollider.transform.localEulerAngles = m_Transform.localEulerAngles;
        m_SkillRangeCollider.transform.localScale       = m_skill_setting.getRangeSize;        
    }
    public void ReleaseSkillRangeObject()
    {
        // Releases only when a skill with a non-empty name is set.
        if(m_skill_setting != null && !string.IsNullOrEmpty(m_skill_setting.skill_name))
        {
            ColliderController.Instance.ReleaseCollider(m_skill_setting.range_object, m_GameObject, "skill");
        }
    }
    /// <summary>
    /// The touch collider's scale comes from settings when it is first acquired. After that only
    /// its position and rotation follow the character.
    /// </summary>
    public void UseTouchRangeObject()
    {
        if(m_TouchRangeCollider == null)
        {
            m_TouchRangeCollider = ColliderController.Instance.UseCollider(DevelopPlayerSettings.instance.battleOtherSetting.Touch_Range_Type.ToString(), m_GameObject, "touch");
            m_TouchRangeCollider.transform.localScale = DevelopPlayerSettings.instance.battleOtherSetting.Touch_Range_Size;
        }
        m_TouchRangeCollider.transform.position         = m_Transform.position;
        m_TouchRangeCollider.transform.localEulerAngles = m_Transform.localEulerAngles;
    }
    public void ReleaseTouchRangeObject()
    {
        ColliderController.Instance.ReleaseCollider(DevelopPlayerSettings.instance.battleOtherSetting.Touch_Range_Type.ToString(), m_GameObject, "touch");
    }

    /// <summary>
    /// Pushback is non-zero only during a storm. Even then a target with the SUPER_ARMOR enemy
    /// skill pattern gets 0, and the target must carry a CharacterCore.
    /// </summary>
    float GetPushPower(GameObject target)
    {
        float att               = 0.0f;
        if(m_is_storm)
        {
            att                 = MathStatus.GetPushPower();
            if(ObjectCharacterTemp.GetTemp<CharacterCore>(target).GetEnemySkillPattern(CharacterCore.eEnemySkillPatternType.SUPER_ARMOR) != null)
            {
                att             = 0.0f;
            }
        }
        return att;
    }

    /// <summary>
    /// Clears the previous result, positions the judge collider, then looks for one live, active
    /// opponent inside it and stores it in m_judge_character. Enemies whose attack index contains
    /// THROW test only their homing target, which also replaces m_target_object. Every other
    /// character takes the first hit from the target list.
    /// </summary>
    public bool CheckCharacterOnJudgeRange()
    {
        bool ret                    = false;
        
        m_judge_character           = null;
        UseJudgeRangeObject();
        if(JudgeRangeCollider == null){ return ret; }
        if(ObjectCharacterBase.GetTargetList(m_tag_target) == null){ return ret; }

        if( ObjectEnemy.IsMatchType(gameObject) && m_attack_setting.index.Contains(BattleDefine.ENEMY_SKILL_TYPE.THROW.ToString()) )
        {
            m_target_object         = HomingTarget;
            if(m_target_object == null){ return ret; }
            if(!m_target_object.activeSelf){ return ret; }
            CharacterCore ch        = ObjectCharacterTemp.GetTemp<CharacterCore>(m_target_object);
            if(ch == null) { return ret; }
            if(!ch.GaugeController.isAlive()) { return ret; }
            // Cheap distance cut before the physics query. With a collider z scale of 3 and a
            // target capsule radius of 0.5, targets farther than 3.5 from the collider centre are
            // skipped.
            float ctargetdis        = Vector3.Magnitude(JudgeRangeCollider.transform.position - m_target_object.transform.position);
            float checkrange        = JudgeRangeCollider.transform.localScale.z + ch.model_setting.capsule_radius;
            if(ctargetdis > checkrange){ return ret; }
            if(ch.CheckOnJudgeCollider(JudgeRangeCollider))
            {
                m_judge_character   = m_target_object;
                ret                 = true;
            }
        }
        else
        {
            // The list order decides which opponent wins, because the loop stops at the first hit.
            foreach(GameObject target in ObjectCharacterBase.GetTargetList(m_tag_target))
            {
                if(target == null){ continue; }
                if(!target.activeSelf){ continue; }
                CharacterCore ch    = ObjectCharacterTemp.GetTemp<CharacterCore>(target);
                if(!ch.GaugeController.isAlive()) { continue; }
                float ctargetdis    = Vector3.Magnitude(JudgeRangeCollider.transform.position - target.transform.position);
                float checkrange    = JudgeRangeCollider.transform.localScale.z + ch.model_setting.capsule_radius;
                if(ctargetdis > checkrange){ continue; }
                if(ch.CheckOnJudgeCollider(JudgeRangeCollider))
                {
                    ret = true;
                    m_judge_character = target;
                    break;
                }
            }
        }
        
        return ret;
    }

    /// <summary>
    /// Reports whether the given collider overlaps a sphere of this character's capsule radius
    /// around its position. Only the Layer3D layer is queried, so a range collider on any other
    /// layer is never found.
    /// </summary>
    public bool CheckOnJudgeCollider(Collider collider)
    {
        int layer           = 1 << Define._layer_Layer3D;
        bool ret            = false;
        Collider[] chrns    = Physics.OverlapSphere(m_Transform.position, model_setting.capsule_radius, layer);
        if(chrns.Length <= 0){ return ret; }
        foreach(Collider col in chrns)
        {
            if(col.Equals(collider))
            {
                ret         = true;
                break;
            }
        }
        return ret;
    }
    
    /// <summary>
    /// A direction move is active only while the direction object exists and reports isRelease.
    /// </summary>
    private bool m_is_direction_move
    {
        get
        {
            return directionObject != null && directionObject.isRelease;
        }
    }
    private Vector3 m_direction
    {
        set
        {
            // Zero vectors are ignored, so this setter cannot clear the direction; clearing goes
            // through ClearDirectionObject.
            if(directionObject != null && Vector3.zero != value)
            {
                directionObject.direction = value;
            }
        }
        get
        {
            return directionObject == null ? Vector3.zero : directionObject.direction;
        }
    }

    #region make move method
    /// <summary>
    /// MoveBrake, MovePushAttack and MoveDamage differ only in easing curve. Each uses Move, so
    /// each cancels running tweens and ends in OnReach, which calls MoveStop.
    /// </summary>
    void MoveBrake(Vector3 direction, float speed)
    {
        Move(direction, speed, iTween.EaseType.easeOutQuad);
    }
    void MovePushAttack(Vector3 direction, float speed)
    {
        Move(direction, speed, iTween.EaseType.easeOutCubic);
    }
    void MoveDamage(Vector3 direction, float speed)
    {
        Move(direction, speed, iTween.EaseType.easeOutQuart);
    }
    /// <summary>
    /// Goes through the four-argument MoveDamage, which neither cancels running tweens nor calls
    /// MoveStop on arrival.
    /// </summary>
    void SpinMove(Vector3 direction, float speed, iTween.EaseType easetype)
    {
        MoveDamage(direction, speed, easetype, null);
    }
    /// <summary>
    /// Tween duration is distance divided by speed, so speed must be non-zero. The destination is
    /// flattened to y=0 but the distance is measured from the full current position: from the
    /// origin to (6,0,8) at speed 5 takes 2 seconds.
    /// </summary>
    void Move(Vector3 direction, float speed, iTween.EaseType easetype, string motion = null, System.Action callback = null)
    {
        // Destroys running iTween components so two tweens never drive the position in the same
        // frame.
        CanselMoveTween();
        current_move_motion = motion;
        direction.y = 0.0f;
        on_reach_action = (callback == null) ? () => { } : callback;
        // StopCoroutine with a name stops only coroutines started by that same name.
        StopCoroutine("UpdateMoveCoroutine");
        if(!string.IsNullOrEmpty(current_move_motion))
        {
            m_anim_clip = current_move_motion;
        }
        float time = Vector3.Magnitude(direction - m_Transform.position) / speed;
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", direction.x, "y", direction.y, "z", direction.z, "time", time, "easetype", easetype, "oncomplete", "OnReach"));
    }
    /// <summary>
    /// Steps toward mTapmovePosition at move_speed units per second, one step per frame after a
    /// first skipped frame. Once within 0.5 units it calls OnReach, which also runs MoveStop.
    /// </summary>
    IEnumerator UpdateMoveCoroutine()
    {
        yield return true;

        // Keeps stepping until within 0.5 units of mTapmovePosition, so the destination must
        // already be set in mTapmovePosition.
        while (Vector3.Distance(m_Transform.position, mTapmovePosition) > 0.5f)
        {
            if(!string.IsNullOrEmpty(current_move_motion))
            {
                m_anim_clip = current_move_motion;
            }
            float rate = character_setting.move_speed * Time.deltaTime;
            m_Transform.position = Vector3.MoveTowards(m_Transform.position, mTapmovePosition, rate);
            yield return true;
        }

        OnReach();
    }
    /// <summary>
    /// Unlike Move it keeps other running tweens and finishes through OnReachByTween, so the
    /// animation and direction object are not reset on arrival.
    /// </summary>
    void MoveDamage(Vector3 direction, float speed, iTween.EaseType easetype, System.Action callback = null)
    {
        direction.y = 0.0f;
        on_reach_action = (callback == null) ? () => { } : callback;
        float distance = Vector3.Magnitude(direction - m_Transform.position);
        float time = distance / speed;
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", direction.x, "y", direction.y, "z", direction.z, "time", time, "easetype", easetype, "oncomplete", "OnReachByTween"));
    }
    /// <summary>
    /// Removes every iTween component on this object, not only movement tweens.
    /// </summary>
    void CanselMoveTween()
    {
        foreach(iTween tween in this.gameObject.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }
    /// <summary>
    /// The destination keeps its y value, unlike Move. The callback may be null because OnReach
    /// checks for it.
    /// </summary>
    void MoveTween(Vector3 direction, float speed, iTween.EaseType easetype, System.Action callback, string motion = null)
    {
        CanselMoveTween();
        AnimationPlay(string.IsNullOrEmpty(motion) ? m_motion_setting.move : motion);
        on_reach_action = callback;
        float distance = Vector3.Magnitude(direction - m_Transform.position);
        float time = distance / speed;
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", direction.x, "y", direction.y, "z", direction.z, "time", time, "easetype", easetype, "oncomplete", "OnReach"));
    }
    #endregion make move method

    #region move check method
    // Reach
    void OnReach()
    {
        // The callback runs before MoveStop. Because MoveStop destroys all iTween components, a
        // tween started from inside the callback is cancelled as well.
        on_reach = true;
        if(on_reach_action != null)
        {
            on_reach_action();
        }
        on_reach_action = null;
        MoveStop();
    }

    void OnReachByTween()
    {
        // Same as OnReach without MoveStop, so the animation, tweens and direction object are left
        // as they are.
        on_reach = true;
        if(on_reach_action != null)
        {
            on_reach_action();
        }
        on_reach_action = null;
    }
    #endregion move check method

    void OnTapCharaRotate()
    {
        isOnTapCharaRotated = true;
    }

    /// <summary>
    /// Returns float.MaxValue unless the collision is an opponent, a same-tag character when
    /// including_same_tag is set, or a breakable gimmick. In those cases it subtracts the ground
    /// covered during the attack's hit frames and clamps the result at 0. Assuming 10 hit frames
    /// that total 0.5 seconds and a move speed of 4, a distance of 5 gives 3.
    /// </summary>
    float GetAttackCallDistance(Vector3 pos, GameObject collision, bool including_same_tag = false)
    {
        float ret = float.MaxValue;
        bool ctor61 = false;
        if(including_same_tag)
        {
            ctor61 = collision.tag.Equals(m_tag_name) || collision.tag.Equals(m_tag_target);
        }
        else
        {
            ctor61 = collision.tag.Equals(m_tag_target);
        }
        if(collision == null || ctor61 || ObjectGimmick.IsCheckBreakableGimmick(this, collision))
        {
            ret = Vector3.Magnitude(pos - m_Transform.position) - m_attack_setting.hit_frame * BattleDefine._battle_frame_time * character_setting.move_speed;
            if(ret < 0.0f){ ret = 0.0f; }
        }
        return ret;    
    }

    /// <summary>
    /// Returns to idle, cancels tweens, and clears the direction object. When this character is the
    /// field's target player it also hides the tap-move marker.
    /// </summary>
    public void MoveStop()
    {
        Debug.Log("<color=#ffffff>move stop @{0}</color>", this);
        m_anim_clip = m_motion_setting.idle;
        CanselMoveTween();
        ClearDirectionObject();
        if(FieldInterface.TargetPlayer == this.gameObject)
        {
            FieldInterface.getInstance().tapmovePositionObjectDisable();
        }
    }

    /// <summary>
    /// Stops tweens, resolves the tap destination (the target's position when one is given), and
    /// turns toward it. It returns a status whose movepos lies that same distance along the new
    /// forward, with no attack target and an unlimited attack-call distance.
    /// </summary>
    private CharacterCore.TapMoveStatus TapMoveInit(GameObject target, System.Action callback)
    {
        iTween.Stop(this.gameObject);

        mTapmovePositionReset();
        if(target != null)
        {
            mTapmovePosition = target.transform.position;
        }
        Vector3 targetPos       = mTapmovePosition;
        m_Transform.LookAt(targetPos);

        Vector3 movePos         = m_Transform.position;
        Vector3 direct          = m_Transform.forward;
        float targetDis         = Vector3.Magnitude(m_Transform.position - targetPos);
        int ctor61              = 1 << Define._layer_Field | 1 << Define._layer_Layer3D;
        Ray ray                 = new Ray(movePos + Vector3.up, direct);
        bool collide            = false;
        bool isAttack           = false;
        float attack_call_distance  = float.MaxValue;
        
        targetPos               = movePos + direct *  targetDis;
        TapMoveStatus stat          = new TapMoveStatus();
        stat.attack_call_distance   = attack_call_distance;
        stat.movepos                = targetPos;
        stat.is_attack_tagert       = isAttack;
        stat.callback               = callback;
        return stat;
    }
    /// <summary>
    /// Takes one frame's step toward container.movepos while the character state is MOVING and no
    /// attack runs; otherwise it marks the container cancelled. Callers should keep the returned
    /// value.
    /// </summary>
    private TapMoveStatus TapMoveUpdate(CharacterCore.TapMoveStatus container)
    {
        if(m_character_state_telegram.state == CharacterStateControl.STATE.MOVING && !m_is_attack)
        {
            m_anim_clip = m_motion_setting.move;
            mTapmovePosition     = container.movepos;
            float movespeed      = character_setting.move_speed;
            float delaymag       = movespeed * Time.deltaTime;
            base.transform.position      = Vector3.MoveTowards(m_Transform.position, mTapmovePosition, delaymag);
            container.current_position = m_Transform.position;
        }
        else
        {
            container.canseled = true;
        }
        return container;
    }

    /// <summary>
    /// Runs one frame of player control in priority order. Tap moves and busy states end the frame
    /// early, then an attack starts if anything is in judge range, then a released direction drives
    /// movement, then the character chases m_target_object or idles. updatestateus records how far
    /// the frame got.
    /// </summary>
    void UpdatePlayerMove()
    {
        this.updatestateus  = "000-000";
        CheckSkillStatusToIcon();

        UpdateDirectionObject();
        if(isTapMoving)
        {
            return;
        }

        this.updatestateus  = "001-000";
        if(m_is_attack || m_is_skill || m_isDamage || m_is_change_anime)
        {
            return;
        }
        
        if(CheckCharacterOnJudgeRange() && !m_is_change_anime)
        {
            this.GaugeController.SetBattleState(true);
            this.updatestateus  = "001-001";
            AttackExecute();
            return;
        }

        this.GaugeController.SetBattleState(false);
        this.updatestateus  = "002-000";

        // Measures how far the character is from the direction object's position. It stops once
        // inside TapMoveLeavDistance while a direction is set, and otherwise walks along
        // m_direction.
        if(m_is_direction_move)
        {
            directionObject.distance = Mathf.Abs(Vector3.Distance(directionObject.position, base.transform.position));
            
            if(!m_direction.Equals(Vector3.zero) && CharacterCore.DirectionObjectData.TapMoveLeavDistance > directionObject.distance )
            {
                MoveStop();
            }
            else
            {
                updatestateus                   = "002-001";
                float speed                     = character_setting.move_speed;
                float delaymag                  = speed * Time.deltaTime;
                m_anim_clip                     = m_motion_setting.move;
                Vector3 targetPosition          = base.transform.position + m_direction;
                m_Transform.LookAt(targetPosition);
                // Each frame advances at most speed×deltaTime, for example 5×0.02 = 0.1 units, and
                // never past the end of m_direction.
                base.transform.position         = Vector3.MoveTowards(m_Transform.position, targetPosition, delaymag);
                return;
            }
        }
        else if(!m_direction.Equals(Vector3.zero))
        {
            return;
        }
        updatestateus       = "004-000";

        SearchTarget();

        updatestateus       = "005-000";
        if(m_target_object != null && !m_is_change_anime)
        {
            Vector3 targetPosition = m_target_object.transform.position;
            m_Transform.LookAt(targetPosition);
            m_anim_clip = m_motion_setting.move;
            float speed = character_setting.move_speed;
            float delaymag = speed * Time.deltaTime;
            m_Transform.position = Vector3.MoveTowards(m_Transform.position, targetPosition, delaymag);
        }
        else
        {
            m_anim_clip = m_motion_setting.idle;
        }
    }

    /// <summary>
    /// Runs up to _push_trial_num rounds of combined character and wall push, applying each round's
    /// offset at once. It stops early on the first round that finds nothing to push against.
    /// </summary>
    void PushUpdate()
    {
        for(int i = 0; i < BattleDefine._push_trial_num; i ++)
        {
            bool IsPush                 = false;
            Vector3 PushMove            = Vector3.zero;
            CharPushUpdate(ref PushMove, ref IsPush);
            WallPushUpdate(ref PushMove, ref IsPush);
            m_Transform.position        += PushMove;
            if(!IsPush){ break; }
        }
    }

    /// <summary>
    /// Pushes this character out of each overlapping player or enemy, skipping colliders named like
    /// itself. It takes half the overlap when the other character also gets pushed and the full
    /// overlap when it does not. With radii 0.5 + 0.5 and centres 0.6 apart, each moves 0.2.
    /// Exactly coincident centres normalise to zero, so they count as a push without moving.
    /// </summary>
    void CharPushUpdate(ref Vector3 PushMove, ref bool IsPush)
    {
        if(mIsNotCharPush){ return; }

        int layer                   = 1 << Define._layer_Layer3D;
        Collider[] chrns            = Physics.OverlapSphere(m_Transform.position, model_setting.capsule_radius, layer);
        foreach(Collider col in chrns)
        {
            if(col.name.Equals(name))
            {
                continue;
            }
            if(ObjectEnemy.IsMatchType(col.gameObject) || ObjectPlayer.IsMatchType(col.gameObject))
            {
                Vector3 targetDir   = (m_Transform.position - col.gameObject.transform.position).normalized;
                float dis           = Vector3.Distance(m_Transform.position, col.gameObject.transform.position);
                float push_dis      = model_setting.capsule_radius + ObjectCharacterTemp.GetTemp<CharacterCore>(col.gameObject).model_setting.capsule_radius;
                if(ObjectCharacterTemp.GetTemp<CharacterCore>(col.gameObject).mIsNotCharPush)
                {
                    PushMove        = PushMove + targetDir * (push_dis - dis);
                }
                else
                {
                    PushMove        = PushMove + targetDir * ((push_dis - dis) / 2.0f);
                }
                IsPush              = true;
            }
        }
        PushMove.y                  = 0;
    }

    void WallPushUpdate(ref Vector3 PushMove, ref bool IsPush)
    {
        if(mIsNotCharPush){ return; }
        int layer                   = 1 << Define._layer_Field;

        bool IsWallHit              = false;
        Vector3 startPos            = m_Transform.position;
        startPos.y                  = 0.0f;
        Vector3 movePos             = startPos + PushMove;

        // The sweep runs against the motion since mLastPos. It starts two radii back along the
        // reverse of that motion and ends at the current spot. With no motion there is no
        // direction, so the wall check is skipped.
        Vector3 movedir             = (movePos - mLastPos);
        Vector3 direct              = movedir.normalized * -1.0f;
        if(direct == Vector3.zero)
        {
            return;
        }

        Vector3 rayStart            = startPos + direct * (model_setting.capsule_radius * 2.0f);
        float rayDis                = Vector3.Distance(rayStart, startPos);
        Vector3 rayDirect           = (startPos - rayStart).normalized;
        RaycastHit[] hits           = Physics.SphereCastAll(rayStart, model_setting.capsule_radius, rayDirect, rayDis, layer);
        foreach(RaycastHit hit in hits)
        {
            if(hit.collider.gameObject.tag.Equals(BattleDefine._wall_name))
            {
                Vector3 point   = hit.point;
                point.y         = 0.0f;
                float dis       = Vector3.Distance(startPos, point);
                float r         = model_setting.capsule_radius;
                // Each wall hit pushes along its normal by 1.25 times the gap between radius and
                // hit distance, and only colliders tagged as walls count.
                PushMove        = PushMove + hit.normal * Mathf.Abs(r - dis) * 1.25f;
                IsPush          = true;
                IsWallHit       = true;
            }
        }
        PushMove.y                  = 0.0f;
        // During ordinary movement a wall hit ends the move. Tap moves and damage knockback
        // continue.
        if(!isTapMoving)
        {
            if(IsWallHit && !m_isDamageMove)
            {
                MoveStop();
            }
        }
    }

    /// <summary>
    /// Copies each own abnormal status for saving, with Percentage set to 100 on every copy
    /// regardless of the original value.
    /// </summary>
    public ADD_ABNORMAL_STATUS[] GetAbnormalStatus()
    {
        List<ADD_ABNORMAL_STATUS> list = new List<ADD_ABNORMAL_STATUS>();
        foreach(var v in mSelfAbnormalStatus)
        {
            ADD_ABNORMAL_STATUS atils       = new ADD_ABNORMAL_STATUS
            {
                Type            = v.Type,
                KeepTime        = v.KeepTime,
                Value01         = v.Value01,
                Value02         = v.Value02,
                ValueHandling   = v.ValueHandling,
                Percentage      = 100,
            };

            list.Add(atils);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Reapplies saved statuses in order through AddAbnormalStatus.
    /// </summary>
    public void ResumeAbnormal(ADD_ABNORMAL_STATUS[] list)
    {
        foreach(var v in list)
        {
            AddAbnormalStatus(v);
        }
    }

    public void ResumeIsFront(bool resume_is_front)
    {
        is_front = resume_is_front;
    }

    /// <summary>
    /// Restores icons and visibility after a resume. name must parse as an integer, and questIcons
    /// must hold an entry keyed by name, or this throws. A front character refreshes its gauge
    /// while still within the surviving count, or shows a dead icon and is hidden. A rear character
    /// is always hidden, and either keeps its slot or has its icon reloaded for the survival count.
    /// </summary>
    public void ResumeProcess()
    {
        int survivalElapsedNum;
        ObjectPlayer.IsSurvivalOfRearGuard(out survivalElapsedNum, name);
        var icons               = LocationEntityBase<Quest>.getInstance().questIcons.Where(c => c.Key.Equals(name)).ToArray()[0];
        if(is_front)
        {
            if(m_GaugeController.isAlive())
            {
                if(survivalElapsedNum < int.Parse(name))
                {
                    icons.component.SetGaugeAndTypesByResume(gameObject);
                }
            }
            else
            {
                icons.component.icon_controller.FrontIconSpriteDead();
                ChangeActive(false);
            }
        }
        else
        {
            if( m_GaugeController.isAlive() )
            {
                if(survivalElapsedNum < int.Parse(name))
                {
                }
                else
                {
                    icons.component.LoadCharacterIconByParameter(survivalElapsedNum.ToString());
                    icons.component.icon_controller.RearChangeIconSprite(survivalElapsedNum.ToString());
                }
            }
            else
            {
                if(survivalElapsedNum < int.Parse(name))
                {
                    icons.component.icon_controller.RearIconSpriteDead(name);
                }
                else
                {
                    icons.component.LoadCharacterIconByParameter(survivalElapsedNum.ToString());
                    icons.component.icon_controller.RearChangeIconSprite(survivalElapsedNum.ToString());
                }
                // A dead rear character also shows the first view of its copied hit-point gauge.
                m_GaugeController.getHitpointCopyRearIns().ViewFirst();
            }
            ChangeActive(false);
        }
    }
}
