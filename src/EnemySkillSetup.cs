/*
 * Builds a weighted skill pool for an enemy from two comma-separated strings and draws from it
 * without replacement until the pool is empty. SetUpSkillList must run first: it resets the
 * SkillSet and pairs each type with the rate at the same index, using 0 when the rate doesn't
 * parse. DecideSkill refills skill_box from the skill_list keys once it is empty. LotterySkill
 * then adds each remaining type as many times as its rate and picks one at random, and DecideSkill
 * removes the pick from the box. With types "A,B" and rates "3,1", A wins 3 in 4; if A is drawn,
 * the next draw can only be B, and then the box refills. SetSkill afterwards applies the attack
 * setting for the stored pick, except for SKILL and SPECIAL.
 */
using System;using System.Collections.Generic;using UnityEngine;using Object=UnityEngine.Object;public class EnemySkillSetup:MonoBehaviour{[Serializable]public class SkillSet{public Dictionary<string,int>skill_list;public List<string>skill_box;public string decide_skill_name;}
/// <summary>キャシュ化</summary>
private CharacterCore Own_core{get{return ObjectCharacterTemp.GetTemp<CharacterCore>(base.gameObject);}}
/// <summary>敵スキルセットアップ</summary>
[SerializeField]public SkillSet skill_set=new SkillSet();public void InitSkillset(){skill_set.skill_list=new Dictionary<string,int>();skill_set.skill_box=new List<string>();skill_set.decide_skill_name=string.Empty;}
/// <summary>スキルリスト作成</summary>
/// <param name="skill_styles">Skill styles.</param>
/// <param name="skill_rates">Skill rates.</param>
public void SetUpSkillList(string skill_styles,string skill_rates){this.InitSkillset();string[]type_array=skill_styles.Split(new char[]{',',});string[]rate_array=skill_rates.Split(new char[]{',',});int rate;int period;bool skill_flg=false;for(int line=0;line<type_array.Length;line++){
//攻撃种別(数値データ以降のデータ対象外)
if(!int.TryParse(rate_array[line],out rate)){rate=0;}
//スキル攻撃かどうか
if(type_array[line].Equals(BattleDefine.ENEMY_SKILL_TYPE.SKILL.ToString())){if(string.IsNullOrEmpty(this.Own_core.character_setting.comboskill)){continue;}
//スキルの回数
if(!int.TryParse(this.Own_core.character_setting.comboskill,out period)){continue;}
// A SKILL entry is kept only when comboskill parses to a count within the inclusive minimum and
// exclusive maximum. Otherwise `continue` drops it from both the list and the box. skill_flg makes
// FirstCallEnemySkill run once, after the loop, however many SKILL entries were accepted.
if(period<BattleDefine._enemy_skill_number_min||BattleDefine._enemy_skill_number_max<=period){continue;}Own_core.SetComboSkillParam(this.Own_core.character_setting.comboskill);skill_flg=true;}else if(type_array[line].Equals(BattleDefine.ENEMY_SKILL_TYPE.SPECIAL.ToString())){
//特殊攻撃は登録不要
}else{//特殊な処理（仮）
// Each accepted type goes into skill_list and skill_box, so type names must be unique:
// Dictionary.Add throws on a repeated key. Entries with rate 0 stay in the box but put no copies
// into the lottery, so they are never drawn.
this.Own_core.SetEnemySkillEvent(type_array[line]);}skill_set.skill_list.Add(type_array[line],rate);skill_set.skill_box.Add(type_array[line]);}if(skill_flg){Own_core.FirstCallEnemySkill();}}private void CopySkillList(){foreach(string key in skill_set.skill_list.Keys){skill_set.skill_box.Add(key);}}
/// <summary>スキルを決める</summary>
/// <returns>The decide skill.</returns>
public string DecideSkill(){if(skill_set.skill_box.Count<1){this.CopySkillList();}this.LotterySkill();if(skill_set.skill_box.Contains(skill_set.decide_skill_name)){skill_set.skill_box.Remove(skill_set.decide_skill_name);}if(skill_set.decide_skill_name.Equals(BattleDefine.ENEMY_SKILL_TYPE.SPECIAL.ToString())){Own_core.PreExecEnemySpecial();}return skill_set.decide_skill_name;}private void LotterySkill(){List<string>skill_mast=new List<string>();
//スキルボックス分ループ
foreach(KeyValuePair<string,int>item in skill_set.skill_list){
//スキルボックスに無いスキルなら除外
if(!skill_set.skill_box.Contains(item.Key)){continue;}
//排出率分スキルをセット
for(int rate=0;rate<item.Value;rate++){skill_mast.Add(item.Key);}}
//スキルを抽選
if(skill_mast.Count>0){int decide=UnityEngine.Random.Range(0,skill_mast.Count);skill_set.decide_skill_name=skill_mast[decide];}else{skill_set.decide_skill_name=string.Empty;}}
/// <summary>敵技アニメセット</summary>
/// <returns>The skill.</returns>
public string SetSkill(){this.SetEnemySkillSetting(skill_set.decide_skill_name);return skill_set.decide_skill_name;}
/// <summary>攻撃種別切替</summary>
/// <param name="enemy_skill">Enemy skill.</param>
private void SetEnemySkillSetting(string enemy_skill){
//スキル攻撃（終了）
if(skill_set.decide_skill_name.Equals(BattleDefine.ENEMY_SKILL_TYPE.SKILL.ToString())){return;}
//スペシャル攻撃（終了）
if(skill_set.decide_skill_name.Equals(BattleDefine.ENEMY_SKILL_TYPE.SPECIAL.ToString())){return;}AttackSetting setting=Own_core.GetEnemySkillSetting(enemy_skill);if(setting!=null){Own_core.SetEnemySkillSetting(setting);}}}
