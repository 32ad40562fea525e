/*
 * Keeps a character's gauges (HP and its copy and rear variants) as IParam objects keyed by
 * GaugeType, built from the UriElement stat block, and applies damage and recovery to them.
 * AttachGauge releases any previous gauge, stores the GameObject and then builds its IParam from
 * element, so setElements or SetCharacterSetting must run first. AddDamage and Recovery change the
 * hp IParam, copy its value into the copy gauges, show floating labels, shake the gauge and switch
 * pinch effects and boss HP-threshold messages. getSavedata_QuestMainMenu_characterIni snapshots
 * gauges, transform and core state, and regumeCharacter restores them by matching GameObject
 * names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Saved form of one gauge as getGaugeSetting fills it: min holds the gauge's current Value, not a
/// lower bound, and max holds its MaxValue.
/// </summary>
[Serializable]
public class GaugeControllerSetting {
	public GaugeController.GaugeType type;
	public float min;
	public float max;
}

public class GaugeController : MonoBehaviour
{
	#region serialize
	/// <summary>
	/// Keys for paramObject and gaugeObjects; hate has no case in Initialize, so attaching it
	/// stores the object but builds no IParam.
	/// </summary>
	public enum GaugeType
	{
		hp,
		hate,
		hp_copy,
		hp_copy_rear,
	}
	//作成時にnew必須にしたいが、初期ステータスの制作の為、Runtime時に見れれば良いという形にしておく
	[Serializable]
	public class HPGaugeInfo {
		/// <summary>
		/// Filled by SetHPGaugeInfo from children of the hp gauge; a child that is not found leaves
		/// its field null.
		/// </summary>
		public GameObject gauge_object = null;
		public GameObject gauge_effect = null;
		public GameObject battle_mark = null;
		public UILabel gauge_label = null;
	}
	public GameObject targetObject = null;
	public GameObject attackerObject = null;

	#region data
	/// <summary>
	/// One IParam per attached gauge type; a missing key means not attached, and GetIParams then
	/// returns null.
	/// </summary>
	private Dictionary<GaugeType, IParam> paramObject = new Dictionary<GaugeType, IParam>();
	/// <summary>
	/// Read by Initialize for starting HP, written by the attack and skill setters, and read from
	/// another controller by IsReceiveSkill.
	/// </summary>
	public UriElement element;
	private Dictionary<GaugeType, string> view_object_name { get; set; }
	/// <summary>
	/// SetActive indexes this directly, so its type must have been attached first or the lookup
	/// throws.
	/// </summary>
	public Dictionary<GaugeType, GameObject> gaugeObjects = new Dictionary<GaugeType, GameObject>();

	//ダメージをうけた際のゲージの震度に使用する。多重起動防止
	private IEnumerator ShakeHpGaugeCorutine = null;
	#endregion data
	#region SavedataProperty
	[SerializeField]
	public HPGaugeInfo hp_gauge_info = new HPGaugeInfo();
	/// <summary>
	/// index is the GameObject name, which regumeCharacter matches on; if two saved entries share a
	/// name, only the first is restored.
	/// </summary>
	public Savedata_QuestMainMenu_characterIni getSavedata_QuestMainMenu_characterIni()
	{
		var ret = new Savedata_QuestMainMenu_characterIni();
		//出撃枠化をするので、GameObjectの名前はZero側で振り分けて
		ret.index = this.gameObject.name;
		ret.gauges = getGaugeSetting();
		ret.position = transform.position;
		ret.rotation = transform.rotation;
		ret.dropchoice = mCharacterCore.character_setting.treasure_dropchoice;
		ret.abnormal = mCharacterCore.GetAbnormalStatus();
		ret.comboskill = mCharacterCore.GetEffectiveComboSkill();
		ret.ability = mCharacterCore.GetEffectiveAbilityList();
		ret.abilityHashCodeList = mCharacterCore.GetAbilityHashCodeList();
		ret.is_front = mCharacterCore.is_front;
		return ret;
	}

	#endregion
	/// <summary>
	/// Looked up on every access rather than cached.
	/// </summary>
	private CharacterCore mCharacterCore
	{
		get
		{
			return ObjectCharacterTemp.GetTemp<CharacterCore>(this.gameObject);
		}
	}
	/// <summary>
	/// One entry per attached gauge, in dictionary order; unattached types are not saved.
	/// </summary>
	private GaugeControllerSetting[] getGaugeSetting()
	{
		List<GaugeControllerSetting> setting = new List<GaugeControllerSetting>();
		foreach(var v in paramObject)
		{
			setting.Add(
				new GaugeControllerSetting
				{
					type = v.Key,
					min = v.Value.Value,
					max = v.Value.MaxValue,
				}
			);
		}
		return setting.ToArray();
	}
	/// <summary>
	/// Only gauges already attached are updated: saved entries for other types are ignored,
	/// attached types with no entry keep their values, and if a type appears twice the first entry
	/// wins because of the break.
	/// </summary>
	public void setGaugeSetting(GaugeControllerSetting[] setting)
	{
		foreach (var v in paramObject)
		{
			foreach (var value in setting)
			{
				if(value.type == v.Key)
				{
					v.Value.Value = value.min;
					v.Value.MaxValue = value.max;
					break;
				}
			}
		}
	}
	public void setDropChoice(TreasureDropChoice save)
	{
		mCharacterCore.character_setting.treasure_dropchoice = save;
	}

	/// <summary>
	/// For each character, finds the saved entry whose index equals its name and restores it; a
	/// character with no entry is put straight into the death state.
	/// </summary>
	public static void regumeCharacter(GameObject[] characters,Savedata_QuestMainMenu_characterIni[] charaini)
	{
		
		foreach (GameObject v in characters)
		{
			// Gives the local function below its own reference for this iteration.
			var g = v;//クロージャー対応
			bool fun(Savedata_QuestMainMenu_characterIni cc)
			{
				return cc.index == g.name;
			}

			var target = charaini.Where(fun).ToArray();
			if (target != null && target.Length > 0)
			{
				var core = ObjectCharacterTemp.GetTemp<CharacterCore>(g);
				g.transform.position = target[0].position;
				g.transform.rotation = target[0].rotation;
				core.GaugeController.setGaugeSetting(target[0].gauges);
				if(target[0].dropchoice != null)
				{
					core.GaugeController.setDropChoice(target[0].dropchoice);
				}
				core.ResumeAbnormal(target[0].abnormal);
				core.ResumeEffectiveComboSkill(target[0].comboskill);
				core.ResumeEffectiveAbilityList(target[0].ability);
				core.ResumeAbilityHashCodeList(target[0].abilityHashCodeList);
				core.ResumeAbilityAddStatusParam();
				core.ResumeIsFront(target[0].is_front);
				Debug.Log("[!] regume character : {0}",g.name);
			}
			else
			{
				// No saved entry means the character was not saved, so it is killed through
				// toDeath with an empty callback.
				var core = ObjectCharacterTemp.GetTemp<CharacterCore>(g);
				//全滅しているなら、死亡状態にしておく
				core.toDeath(core,()=>{},true);
				Debug.Log("[!] regume death character : {0}",g.name);
			}
		}
	}

	public static void Reset()
	{
		Debug.Log("call Reset of GaugeContr");
	}

	#endregion

	#region Data_method

	/// <summary>
	/// Assigns each attached gauge's Value to itself so the IParam setter runs again with the
	/// current value; unattached types return null and are skipped.
	/// </summary>
	public void Refresh()
	{
		foreach (var type in Enum.GetNames(typeof(GaugeType)))
		{
			var param = GetIParams((GaugeType) (int) Enum.Parse(typeof (GaugeType), type));
			if (param != null)
			{
				param.Value = param.Value;
			}
		}
	}

	/// <summary>
	/// Releasing first removes the old IParam, so Initialize's ContainsKey check passes and a fresh
	/// IParam is bound to the new object.
	/// </summary>
	public GaugeController AttachGauge(GaugeType type, GameObject go)
	{
		ReleaseGauge(type);
		gaugeObjects[type] = go; 
		Initialize(type);
		return this;
	}

	/// <summary>
	/// Clears the IParam's object references and zeroes its values before removing it; unattached
	/// types are ignored.
	/// </summary>
	public GaugeController ReleaseGauge(GaugeType type)
	{
		if (paramObject.ContainsKey(type))
		{
			paramObject[type].viewObject = null;
			paramObject[type].labelObject = null;
			paramObject[type].ownerObject = null;
			paramObject[type].MaxValue = 0f;
			paramObject[type].Value = 0f;
			paramObject.Remove(type);
		}
		return this;
	}

	public void ViewHpGauge(GaugeType type)
	{
		if (paramObject.ContainsKey(type))
			paramObject[type].View();
	}

	public void SetActive(GaugeType type, bool is_active){
		gaugeObjects[type].SetActive(is_active);
	}

	#endregion Data_method

	#region Init_method

	public GaugeController setElements(UriElement val)
	{
		element = val;
		return this;
	}
	/// <summary>
	/// Does nothing when the stored object is null or the type already has an IParam; element must
	/// be set, since the hp cases read from it.
	/// </summary>
	private void Initialize(GaugeType type)
	{
		var gauge = gaugeObjects[type];
		if (gauge != null && !paramObject.ContainsKey(type))
		{
			switch (type)
			{
				case GaugeType.hp:
				{
					var value = element.hitpoint.Param;
					var maxvalue = element.hitpointMax.Param;
					paramObject.Add(type,
						new HitpointGaugeOnName
						{
							viewObject = gauge,
							labelObject = gauge,
							ownerObject = this.gameObject,
							MaxValue = maxvalue,
							Value = value
						}
					);
					// Only the hp gauge fills hp_gauge_info, which the shake, pinch effect, battle
					// mark and resize code rely on.
					SetHPGaugeInfo(gauge);
				}
					break;
				case GaugeType.hp_copy:
				{
					int maxValue = element.hitpointMax.Param;        //HPバー後
					int gaugeValue = element.hitpoint.Param;
					// If hp was attached earlier, the copy starts from the live hp gauge; attached
					// in the other order, it starts from element's values.
					if (paramObject.ContainsKey(GaugeType.hp))
					{
						maxValue = (int)paramObject[GaugeType.hp].MaxValue;   //プレーヤーの場合はHPのゲージ情報を持ってくる(随時更新されている)
						gaugeValue = (int)paramObject[GaugeType.hp].Value;    //HPバー後
					}

					paramObject.Add(type,
						new HitpointGauge
						{
							viewObject = gauge,
							labelObject = gauge,
							ownerObject = this.gameObject,
							MaxValue = maxValue,
							Value = gaugeValue
						}
					);
				}
					break;
					// Same starting values as hp_copy, but the rear gauge draws only while its
					// owner is inactive.
					case GaugeType.hp_copy_rear:
				{
					int maxValue = element.hitpointMax.Param;        //HPバー後
					int gaugeValue = element.hitpoint.Param;
					if (paramObject.ContainsKey(GaugeType.hp))
					{
						maxValue = (int)paramObject[GaugeType.hp].MaxValue;   //プレーヤーの場合はHPのゲージ情報を持ってくる(随時更新されている)
						gaugeValue = (int)paramObject[GaugeType.hp].Value;    //HPバー後
					}

					paramObject.Add(type,
						new HitpointRearGauge
						{
							viewObject = gauge,
							labelObject = gauge,
							ownerObject = this.gameObject,
							MaxValue = maxValue,
							Value = gaugeValue
						}
					);
								 
				}
					break;
				// hate and any other type get no IParam.
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Each child is looked up by path under the gauge and is optional; the effect and battle mark
	/// start hidden.
	/// </summary>
	private void SetHPGaugeInfo(GameObject gauge){
		//アタッチごと削除するとエラーになりそうなので、見つかればいれる形にしておく。

		var target = gauge.transform.FindChild("gauge");
		if(target != null){
			hp_gauge_info.gauge_object = target.gameObject;
		}

		target = gauge.transform.FindChild("gauge/Label_name");
		if(target != null){
			hp_gauge_info.gauge_label = target.GetComponent<UILabel>();//実体参照
		}

		target = gauge.transform.FindChild("gauge/effect");
		if(target != null){
			hp_gauge_info.gauge_effect = target.gameObject;//実体参照
			hp_gauge_info.gauge_effect.SetActive(false);
		}

		target = gauge.transform.FindChild("gauge/battlemark");
		if(target != null){
			hp_gauge_info.battle_mark = target.gameObject;//実体参照
			hp_gauge_info.battle_mark.SetActive(false);
		}
	}

	#endregion Init_method

	#region Status_method

	public IParam GetIParams(GaugeType type)
	{
		return paramObject.ContainsKey(type) ? paramObject[type] : null;
	}

	/// <summary>
	/// Throws if the type is not attached; point is added as is, so a negative point lowers the
	/// gauge.
	/// </summary>
	public IParam AddIParam(GaugeType type, int point)
	{
		paramObject[type].Value += point;
		return paramObject[type];
	}

	public IParam getHitpointIns()
	{
		return GetIParams(GaugeType.hp);
	}
	public IParam getHitpointCopyIns()
	{
		return GetIParams(GaugeType.hp_copy);	//主に凸状の表示に使われている模様。。。
	}
	public IParam getHitpointCopyRearIns()
	{
		return GetIParams(GaugeType.hp_copy_rear);
	}

	/// <summary>
	/// Replaces element with a fresh UriElement, so values set earlier by the attack or skill
	/// setters are lost.
	/// </summary>
	public GaugeController SetCharacterSetting(CharacterSetting deck, ModelEffectSetting model_effect_setting)
	{
		element = new UriElement();
		element.init();
		//param
		element.hitpoint = deck.mCryptHpNow;
		element.hitpointMax = deck.mCryptHpMax;
		element.skillpoint = deck.charge_sp;
		element.st_defence = deck.mCryptDefence;
		element.st_offence = deck.mCryptAttack;
		element.st_critical = deck.mCryptCritical;
		element.st_attribute = deck.attribute;
		return this;
	}

	/// <summary>
	/// Marks the element as a normal attack, which IsReceiveSkill reads; weapon attacks get no hit
	/// effects.
	/// </summary>
	public void SetAttackSetting(AttackSetting attacksetting, int attack, int st_critical, bool is_weapon = false) {
		element.is_skill = false;
		element.common_type = 0;
		element.st_offence.Param = attack;
		element.st_critical.Param = st_critical;	// 最大値
		element.fx_start_settings = attacksetting.attack_start_fxs;	//演出設定
		if (is_weapon) {
			element.fx_hit_settings = null;
		} else {
			element.fx_hit_settings = attacksetting.attack_hit_fxs;	//演出設定
		}
		element.damage_attribute = attacksetting.attribute;	//属性
	}

	public void SetOtherAttackSetting(bool is_storm, bool is_charge) {
		element.is_storm = is_storm;
		element.is_charge = is_charge;
	}

	/// <summary>
	/// Marks the element as a skill and forces its critical value to 0.
	/// </summary>
	public void SetSkillSetting(SkillSetting skillsetting) {
		element.is_skill = true;
		element.common_type = skillsetting.common_type;
		element.st_critical.Param = 0;	// 最大値 -> 0
		element.damage_flg = skillsetting.damage_flg;	//ダメージフラグ
		element.direct_damage = skillsetting.direct_damage;	//直接的攻撃か間接的攻撃の選択
		element.indirect_damage = skillsetting.indirect_damage;		//時間の経過などで追尾が変わるか
		element.self_damage = skillsetting.self_damage;	//自分への攻撃の可否
		element.fx_start_settings = skillsetting.skill_start_fxs;	//演出設定
		element.fx_hit_settings = skillsetting.skill_hit_fxs;	//演出設定
		element.damage_attribute = skillsetting.attribute;	//属性
		element.damage_rate_attribute = skillsetting.attribute_damage_rate;
	}

	public void SetAttackSetting(SkillSetting skillsetting, AttackSetting attacksetting, int st_offence, int st_attribute, int st_critical) {
		element.st_attribute = st_attribute;		//スキルの属性
		element.st_offence.Param = st_offence;		//オフェンス値(攻撃値、つまりダメージの参照先)
		element.fx_start_settings = attacksetting.attack_start_fxs;			//演出設定
		element.fx_hit_settings = attacksetting.attack_hit_fxs;		//演出設定
	}

	/// <summary>
	/// Zero damage or an unattached hp gauge returns before anything happens, including the quest
	/// max-damage record.
	/// </summary>
	public void AddDamage(int point, bool isSystemKill = false, bool isAddDamage = false, bool is_crit = false, bool is_add_attr = false, bool is_storm = false)
	{
		if (point == 0 || getHitpointIns() == null)
			return;

		if (ObjectEnemy.IsMatchType(gameObject))
		{
			// Each hit on an enemy is passed to the quest's max_damage.
			LocationEntityBase<Quest>.getInstance().ChallengeQuestData.max_damage(point);
		}

		// A system kill skips the label and shake but still lowers HP below.
		if (!isSystemKill)
		{
			if (is_crit)
			{
				ViewCriticalDamageLabel(point, isAddDamage, is_add_attr); //ダメージラベルを出現させる。
			}
			else
			{
				ViewDamageLabel(point,isAddDamage,is_add_attr); //ダメージラベルを出現させる。
			}

			// Stops any running shake and resets the gauge to its rest position so shakes never
			// stack; StopCoroutine is only called while the object is active.
			if (ShakeHpGaugeCorutine != null)
			{
				if(gameObject.activeSelf){
					StopCoroutine(ShakeHpGaugeCorutine);
					ShakeHpGaugeCorutine = null;
				}
				hp_gauge_info.gauge_object.transform.localPosition = Vector3.zero;
			}

			// Storm hits and inactive objects get no shake.
			if(!is_storm && gameObject.activeSelf){
				ShakeHpGaugeCorutine = ShakeHpGauge(is_crit);
				StartCoroutine(ShakeHpGaugeCorutine);
			}
			
		}

		// This method does not clamp at zero; isAlive's greater-than-zero check is what reads the
		// result as dead.
		getHitpointIns().Value -= point;

		// Only hp_copy is updated here, so hp_copy_rear keeps its old value after damage; Recovery
		// updates both.
		if (getHitpointCopyIns() != null)   //擬似HPゲージの設定用
			getHitpointCopyIns().Value = getHitpointIns().Value;
		

		//  HPが少ないとき増減される効果のチェック
		if(ObjectPlayer.IsMatchType(gameObject))
		{
			ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).CheckAddAbility(AbilityDefine.eType.STATUS_UP_LOWHP);
			ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).CheckCureAbility(AbilityDefine.eType.CURE_LOWHP);
		}

		// The pinch message is only queued when the effect is switched on, because activeSelf is
		// checked before SetActive(true).
		if (isDying() && ObjectPlayer.IsMatchType(gameObject) && hp_gauge_info.gauge_effect != null)
		{
			// ピンチ状態の演出メッセージの表示
			if( !hp_gauge_info.gauge_effect.activeSelf ) SystemBase<BattleNavigationController>.Instance.AddMessage("P_PNCH",this.gameObject);
			hp_gauge_info.gauge_effect.SetActive(true);
		}
		// At most one threshold message per hit, and lower thresholds also set the higher flags;
		// with MaxValue 1000 and Value falling from 600 to 200 (20%), the 10% test fails and the
		// 25% test fires E_HP25 and sets the 50 and 25 flags, so E_HP50 is never shown.
		if (ObjectEnemy.IsMatchType(gameObject))
		{
			CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject);

			if (core.IsBoss || core.IsKeyman)
			{
				if (paramObject.ContainsKey(GaugeType.hp))
				{
					float nesw_hp_value = (paramObject[GaugeType.hp].Value / paramObject[GaugeType.hp].MaxValue) * 100;

					if (nesw_hp_value <= 10f && (!core.mIsHP10Under))
					{
						SystemBase<BattleNavigationController>.Instance.AddMessage("E_HP10",this.gameObject);
						core.mIsHP50Under = true;
						core.mIsHP25Under = true;
						core.mIsHP10Under = true;
					}
					else if (nesw_hp_value <= 25f && (!core.mIsHP25Under))
					{
						SystemBase<BattleNavigationController>.Instance.AddMessage("E_HP25",this.gameObject);
						core.mIsHP50Under = true;
						core.mIsHP25Under = true;
					}
					else if (nesw_hp_value <= 50f && (!core.mIsHP50Under))
					{
						SystemBase<BattleNavigationController>.Instance.AddMessage("E_HP50",this.gameObject);
						core.mIsHP50Under = true;
					}
				}
			}
		}

	}	// AddDamage

	/// <summary>
	/// Index 0 in the shake settings is for normal hits and 1 for criticals; the coroutine moves
	/// the gauge up and down until the configured time passes, then puts it back at rest.
	/// </summary>
	IEnumerator ShakeHpGauge(bool is_crit)
	{
		int type = 0;
		float time = 0f;
		bool is_up = true;
		if(is_crit){
			type = 1;
		}
		while (time < DevelopPlayerSettings.instance.battleOtherSetting.Damage_Shake_Time[type])	//開発者が設定した時間から判定する
		{
			// Waits one frame per step; frames with no battle time (paused) neither move the gauge
			// nor use up time.
			yield return true;

			if (SystemBase<TimeController>.Instance.GetBattleDeltaTime() <= 0f)
				continue;
			
			//  ダメージのふらつき
			var temp = hp_gauge_info.gauge_object.transform.localPosition;
			if (is_up) 
			{
				temp.y += DevelopPlayerSettings.instance.battleOtherSetting.Damage_Shake_Value[type];   //少しずつ増やしていく
			} else
			{
				temp.y -= DevelopPlayerSettings.instance.battleOtherSetting.Damage_Shake_Value[type];   //少しずつ減らしていく
			}
			//開発者が定義した数値になったら逆転させる。
			if (temp.y > DevelopPlayerSettings.instance.battleOtherSetting.Damage_Shake_Width[type] && is_up != false)
			{
				is_up = false;
			}
			else if (temp.y < -DevelopPlayerSettings.instance.battleOtherSetting.Damage_Shake_Width[type] && is_up != true)
			{
				is_up = true;
			}
			hp_gauge_info.gauge_object.transform.localPosition = temp;
		
			time += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
		}
		hp_gauge_info.gauge_object.transform.localPosition = Vector3.zero;
		yield break;
	}

	/// <summary>
	/// A dead character (no hp gauge or HP at or below 0) cannot be healed, and zero heals do
	/// nothing.
	/// </summary>
	public void Recovery(int point, bool is_front = true)
	{
		if (point == 0 || getHitpointIns() == null || !isAlive())
			return;

		if (gameObject.activeSelf)
		{
			ViewRecoveryLabel(point); //回復ラベルを出現させる。
		}

		// Clamped to MaxValue; healing 50 at 80/100 gives 100.
		getHitpointIns().Value += point;
		if (getHitpointIns().Value > getHitpointIns().MaxValue)
			getHitpointIns().Value = getHitpointIns().MaxValue;

		if (getHitpointCopyIns() != null)
			getHitpointCopyIns().Value = getHitpointIns().Value;
		if (getHitpointCopyRearIns() != null)
			getHitpointCopyRearIns().Value = getHitpointIns().Value;

		//  HPが少ないとき増減される効果のチェック
		if (ObjectPlayer.IsMatchType(gameObject))
		{
			// Clears the low-HP status boost for players.
			ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).CheckClearAbility(AbilityDefine.eType.STATUS_UP_LOWHP);
		}

		// With is_front false the pinch effect stays on even if HP has left the dying range.
		if (is_front && ObjectPlayer.IsMatchType(gameObject) && !isDying() && hp_gauge_info.gauge_effect != null)
		{
			hp_gauge_info.gauge_effect.SetActive(false);
		}
		// Clears the threshold flags as HP climbs so messages can fire again; back to 60% clears
		// all three, while back to 30% with the 25 flag set clears only the 25 and 10 flags.
		if (ObjectEnemy.IsMatchType(gameObject))
		{
			CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject);
			if (core.IsBoss || core.IsKeyman)
			{
				if (paramObject.ContainsKey(GaugeType.hp))
				{
					float nesw_hp_value = (paramObject[GaugeType.hp].Value / paramObject[GaugeType.hp].MaxValue) * 100;

					if (nesw_hp_value >= 50f && (core.mIsHP50Under))
					{
						core.mIsHP50Under = false;
						core.mIsHP25Under = false;
						core.mIsHP10Under = false;
					}
					else if (nesw_hp_value >= 25f && (core.mIsHP25Under))
					{
						core.mIsHP25Under = false;
						core.mIsHP10Under = false;
					}
					else if (nesw_hp_value >= 10f && (core.mIsHP10Under))
					{
						core.mIsHP10Under = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the pinch effect from current HP without changing it, for players that have an effect
	/// object.
	/// </summary>
	public void CheckDying()
	{
		if (!ObjectPlayer.IsMatchType(gameObject))
			return;

		if (hp_gauge_info.gauge_effect == null)
			return;

		if (isDying())
			hp_gauge_info.gauge_effect.SetActive(true);
		else
			hp_gauge_info.gauge_effect.SetActive(false);
	}

		
		
		
	#endregion Status_method

	#region TestMethod

	/// <summary>
	/// Shows a 0 label with the NoDamage bounce, using the enemy or player format.
	/// </summary>
	public void NoDamage()
	{
		var str = ObjectEnemy.IsMatchType(gameObject) ? string.Format(LabelingGetter.add_damage_string_forenemy, 0) : string.Format(LabelingGetter.add_damage_string_forplayer, 0);
		var type = Labeling.BouceType.NoDamage;
		Labeling.View(ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).hp_gauge, str, type);
	}

	public void TestLabeling(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			var str =  string.Format(LabelingGetter.add_damage_string_forplayer, text);
			var type = Labeling.BouceType.Heal;
			Labeling.View(ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).hp_gauge, str, type);
		}
	}
	/// <summary>
	/// Drains HP by 10 per frame until it reaches the starting value minus point, then snaps to
	/// that value exactly, keeping hp_copy in step.
	/// </summary>
	private IEnumerator test(int point)
	{
		float org = getHitpointIns().Value - point;

		while (true)
		{
			yield return true;
			if (getHitpointIns().Value <= org)
			{
				getHitpointIns().Value = org;
				if (getHitpointCopyIns() != null)
					getHitpointCopyIns().Value = org;
				break;
			}
			getHitpointIns().Value -= 10f;
			if (getHitpointCopyIns() != null)
				getHitpointCopyIns().Value = getHitpointIns().Value;
		}

	}

	#endregion TestMethod

	#region Labeling

	/// <summary>
	/// The text format is chosen before isAddDamage changes the type, so added damage keeps the
	/// Damage or AttrDamage format but uses the AddDamage bounce.
	/// </summary>
	private void ViewDamageLabel(int point, bool isAddDamage = false, bool isAddAttr = false)
	{
		var type = Labeling.BouceType.Damage;
		
		if(isAddAttr)
			type = Labeling.BouceType.AttrDamage;
		
		var str = ObjectEnemy.IsMatchType(gameObject) ? string.Format(LabelingGetter.GetDamageStringForEnemy(type.ToString()), point) : string.Format(LabelingGetter.GetDamageStringForPlayer(type.ToString()), point);

		if (isAddDamage)
			type = Labeling.BouceType.AddDamage;

		Labeling.View(ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).hp_gauge, str, type);
	}
	/// <summary>
	/// Same as ViewDamageLabel, starting from the critical types.
	/// </summary>
	private void ViewCriticalDamageLabel(int point, bool isAddDamage = false, bool isAddAttr = false)
	{
		var type = Labeling.BouceType.Critical;
		if(isAddAttr)
			type = Labeling.BouceType.AttrCritical;

		var str = ObjectEnemy.IsMatchType(gameObject) ?  string.Format(LabelingGetter.GetDamageStringForEnemy(type.ToString()), point) : string.Format(LabelingGetter.GetDamageStringForPlayer(type.ToString()), point);

		if(isAddDamage)
			type = Labeling.BouceType.AddDamage;
		Labeling.View(ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).hp_gauge, str, type);
	}

	private void ViewRecoveryLabel(int point)
	{
		var type = Labeling.BouceType.Heal;
		var str = ObjectEnemy.IsMatchType(gameObject) ? string.Format(LabelingGetter.GetDamageStringForEnemy(type.ToString()), point) : string.Format(LabelingGetter.GetDamageStringForPlayer(type.ToString()), point);
		Labeling.View(ObjectCharacterTemp.GetTemp<CharacterCore>(gameObject).hp_gauge, str, type);
	}
	#endregion Labeling

	#region IsMethod

	/// <summary>
	/// False when no hp gauge is attached.
	/// </summary>
	public bool isAlive()
	{
		return (paramObject.ContainsKey(GaugeType.hp) && paramObject[GaugeType.hp].Value > 0);
	}

	/// <summary>
	/// Compares HP as a percentage with the dying rate; 20 of 100 is 20, so it is dying when the
	/// rate is 20 or more.
	/// </summary>
	public bool isDying()
	{
		return (paramObject.ContainsKey(GaugeType.hp) && ((paramObject[GaugeType.hp].Value / paramObject[GaugeType.hp].MaxValue) * 100) <= MathStatus.GetDyingRate());
	}

	#endregion IsMethod

	#region appendfunc

	/// <summary>
	/// Throws if the hp gauge is not attached.
	/// </summary>
	public float GetHitPoint()
	{
		return paramObject[GaugeType.hp].Value;
	}

	public void SetTarget(GameObject target = null)
	{
		targetObject = target;
	}

	public GameObject GetTarget()
	{
		return targetObject;
	}

	public void SetAttacker(GameObject target = null)
	{
		attackerObject = target;
	}

	public GameObject GetAttacker()
	{
		return attackerObject;
	}


	/// <summary>
	/// Reads the attacker's element, which SetSkillSetting marks true and SetAttackSetting marks
	/// false.
	/// </summary>
	public bool IsReceiveSkill()
	{
		return (attackerObject != null && ObjectCharacterTemp.GetTemp<GaugeController>(attackerObject).element.is_skill);
	}

	public void AddGimmickBroken()
	{
		var o = LocationEntityBase<Quest>.getInstance();
		o.questtelegram.ChallengeQuestData.gimmick_broken++;
	}

	/// <summary>
	/// Only calls SetActive when the state changes; does nothing without a battle mark.
	/// </summary>
	public void SetBattleState(bool is_active)		//アクティブのときは、オシ、バトル状態にしていい、という判定
	{
		if(hp_gauge_info.battle_mark != null)
		{
			if(!hp_gauge_info.battle_mark.activeSelf.Equals(is_active))
			{
				hp_gauge_info.battle_mark.SetActive(is_active);
			}
		}
	}

	public bool GetBattleState()
	{
		if(hp_gauge_info.battle_mark != null)
		return hp_gauge_info.battle_mark.activeSelf;
		return false;
	}

	/// <summary>
	/// Picks size settings by the current camera type; needs gauge_label and gauge_object from
	/// SetHPGaugeInfo.
	/// </summary>
	public void ChangeSizeOfHPGauge()
	{
		var battle_camera_switch_setting = DevelopPlayerSettings.instance.battleCameraSwitchSettings[(int)LocationEntityBase<QuestMainMenu>.getInstance().current_camera_type];
		hp_gauge_info.gauge_label.fontSize = battle_camera_switch_setting.hpgauge_font_size;
		hp_gauge_info.gauge_object.transform.localScale = battle_camera_switch_setting.hpgauge_size * Vector3.one;
	}
	#endregion appendfunc
}
