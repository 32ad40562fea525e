/*
 * Supplies the JSON loader types a quest scene needs, through the List override of its base
 * collection. A fixed set of loaders is always returned. The NPC deck loader is added only when
 * the battle is PvP. The list is built anew on each call, so the PvP check reflects the mode at
 * call time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LSUser_Quest<T>:ILoadStreamUserCollection<T> {
	
	public LSUser_Quest():base(){
		
		
	}


	public override System.Type[] List(){
		var types = new List<System.Type>{
			typeof(LoadJsons_DeckCharacter),//LoadJsonsは共通のもの
			typeof(LoadJsons_AttackMenusetting),//添付したいのはLoadJsons.csを継承しているものになる。JsonDataクラスとそのリストは複数指定可能 
			typeof(LoadJsons_CameraStack),
			typeof(LoadJsons_Labelingsetting),
			typeof(LoadJsons_Particlesetting),
			typeof(LoadJsons_EnemySetting),
			typeof(LoadJsons_SkillSetting),
			typeof(LoadJsons_AttackSetting),
			typeof(LoadJsons_AttackOrderSetting),
			typeof(LoadJsons_MotionSetting),
			typeof(LoadJsons_ModelSetting),
			typeof(LoadJsons_ModelEffectSetting),
			typeof(LoadJsons_MathStatussetting),
			typeof(LoadJsons_UnitTypeStatusSetting),
			typeof(LoadJsons_AudioClipsetting),
			typeof(LoadJsons_ComboSkillSetting),
			typeof(LoadJsons_AbnormalStatusSetting),
			typeof(LoadJsons_GimmickSetting),
			typeof(LoadJsons_AttachEnemy),
			typeof(LoadJsons_BattleStartMessage),
			typeof(LoadJsons_BattleNavigationSetting),
		};

		if (APEvent_Lobby_DungeonPvPTop.isPvPBattle ()) {
						types.Add (typeof(LoadJsons_DeckCharacterNpc));
				}
		return types.ToArray();
	}
	
}
