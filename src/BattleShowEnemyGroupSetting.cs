/*
 * Serializable settings for showing an enemy group in battle: animator keys for the hidden and
 * shown states, the event, button and animator event names used to choose and show a group, and a
 * show time that defaults to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleShowEnemyGroupSetting
{
    public ECC_Animator_Controll_Character.types hidden_enemygroup_key;
    public ECC_Animator_Controll_Character.types show_enemygroup_key = ECC_Animator_Controll_Character.types.order01;
    public string Event_Button_SelectEnemyGroup = "Event_Button_SelectEnemyGroup";
    //Animatorでイベントを呼んで敵グループ決定
    public string SetEnemyGroupNum = "SetEnemyGroupNum";//ボタン登録
    public string Show_EnemyGroup = "Show_EnemyGroup";//イベント登録

    public float show_enemygroup_time = 1f;
}
