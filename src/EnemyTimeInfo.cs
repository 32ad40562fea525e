/*
 * Runs two timers per enemy, each advanced every frame by the TimeController's battle delta time.
 * The cooldown always runs until it exceeds the character's atk_cooltime, then latches
 * enabled_attack. The charge timer runs only while use_charge_time is true and the core has
 * attacked at least once. When it exceeds set_time, it latches enabled_charge and triggers a
 * single DecideSkill on the same object's EnemySkillSetup. Each flag stays set until
 * AttackTimeInit or ChargeTimeInit resets it, and Start resets both.
 */
using System;using System.Collections.Generic;using System.Linq;using UnityEngine;public class EnemyTimeInfo:MonoBehaviour{/// <summary>溜め時間対象判定</summary>
/// <summary>
/// When false, Update skips ChargeTimeUpdate, so charge_time is frozen at its current value rather
/// than reset.
/// </summary>
private bool m_use_charge_time;/// <summary>溜め時間設定</summary>
/// <summary>
/// The check is strictly greater-than, so a charge_time exactly equal to this value does not yet
/// complete. With 0, the first positive delta after the first attack completes the charge.
/// </summary>
private float m_set_time;
/// <summary>拡張溜め時間対象判定</summary>
public bool use_charge_time{get{return m_use_charge_time;}set{m_use_charge_time=value;}}
/// <summary>拡張溜め時間設定</summary>
public float set_time{get{return m_set_time;}set{m_set_time=value;}}
/// <summary>時間</summary>
[Serializable]public class TimeInfo{
/// <summary>クールタイム</summary>
public float cool_time;
/// <summary>溜め時間</summary>
public float charge_time;
/// <summary>クールタイム完了判定</summary>
public bool enabled_attack;
/// <summary>溜め時間完了判定</summary>
public bool enabled_charge;}
/// <summary>キャシュ化</summary>
private CharacterCore Own_core{get{return ObjectCharacterTemp.GetTemp<CharacterCore>(base.gameObject);}}
/// <summary>時間管理情報</summary>
[SerializeField]public TimeInfo time_info=new TimeInfo();private void Start(){this.AttackTimeInit();this.ChargeTimeInit();}private void Update(){this.AttackTimeUpdate();
//拡張溜め時間記録
if(this.use_charge_time){this.ChargeTimeUpdate();}}
/// <summary>クールタイム時間記録</summary>
private void AttackTimeUpdate(){if(!time_info.enabled_attack){time_info.cool_time+=SystemBase<TimeController>.Instance.GetBattleDeltaTime();}
//クールタイムが設定を超えたらフラグを立てる
if(!time_info.enabled_attack&&time_info.cool_time>Own_core.character_setting.atk_cooltime){time_info.enabled_attack=true;}}
/// <summary>拡張溜め時間記録</summary>
private void ChargeTimeUpdate(){
//スペシャルスキル抽選条件
if(Own_core.attack_count<1){return;}if(!time_info.enabled_charge){time_info.charge_time+=SystemBase<TimeController>.Instance.GetBattleDeltaTime();}
//拡張溜め時間が設定を超えたらフラグを立てる
if(!time_info.enabled_charge&&time_info.charge_time>m_set_time){time_info.enabled_charge=true;
//敵技抽選
ObjectCharacterTemp.GetTemp<EnemySkillSetup>(base.gameObject).DecideSkill();}}
/// <summary>クールタイムを初期化</summary>
public void AttackTimeInit(){time_info.cool_time=0f;time_info.enabled_attack=false;}
/// <summary>拡張溜め時間を初期化</summary>
public void ChargeTimeInit(){time_info.charge_time=0f;time_info.enabled_charge=false;}}
