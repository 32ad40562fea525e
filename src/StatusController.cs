/*
 * Drives a character status panel by writing Animator parameters and showing status icons. The
 * parameter names come from the animStates enum, with separate front and rear variants of the
 * death and skill parameters. Start caches the Animator and the six icon slots under "buff", so
 * every other method needs Start to have run first. The rear charge gauge is one integer parameter
 * set to 0, 1 or 2. UpdateStatusIcon packs the icons for active abnormal statuses into the first
 * free slots and hides the rest.
 */
using UnityEngine;
public class StatusController : MonoBehaviour {
	Animator animator;
	bool m_is_select;

	/// <summary>
	/// Matches the six children buff_01 to buff_06 found in Start and bounds every index used in
	/// UpdateStatusIcon.
	/// </summary>
	const int STATUSICON_LIST_MAX		= 6;

	GameObject mStatusIconParent		= null;
	GameObject[] mStatusIconList		= null;

	/// <summary>
	/// Members are passed through ToString() as Animator parameter names, so renaming one changes
	/// which controller parameter gets written.
	/// </summary>
	public enum animStates {
		NONE = 0,
		DEAD,
		SELECT,
		SKILL,
		EMPTY,
		REAR_DEAD,
		REAR_SKILL,
		CHARGE,
		SHIFT,
		CHANGE,
	};

	void Start() {
		// Animation Component
		animator = gameObject.GetComponentInChildren<Animator>();
		// Transform.Find returns null for a missing path, and reading .gameObject on that null
		// throws, so each path must exist in the prefab.
		GameObject stat01 = gameObject.transform.Find("buff/buff_01").gameObject;
		GameObject stat02 = gameObject.transform.Find("buff/buff_02").gameObject;
		GameObject stat03 = gameObject.transform.Find("buff/buff_03").gameObject;
		GameObject stat04 = gameObject.transform.Find("buff/buff_04").gameObject;
		GameObject stat05 = gameObject.transform.Find("buff/buff_05").gameObject;
		GameObject stat06 = gameObject.transform.Find("buff/buff_06").gameObject;
		mStatusIconList = new GameObject[STATUSICON_LIST_MAX] {
			stat01, stat02, stat03, stat04, stat05, stat06
		};
		mStatusIconParent = gameObject.transform.Find("buff").gameObject;
		// The group is shown but every slot is hidden, so no icon appears until UpdateStatusIcon
		// runs.
		mStatusIconParent.SetActive(true);
		for(int i = 0; i < STATUSICON_LIST_MAX; ++i) {
			mStatusIconList[i].SetActive(false);
		}
	}


	/// <summary>
	/// ‘O—ñ‚Ì•œŠˆ
	/// </summary>
	public void CallRevival() {
		// Revival and CallRestore both just clear the front DEAD flag.
		CallDead(false);
	}
	public void CallRearRevival() {
		CallRearDead(false);
	}
	public void CallRestore() {
		CallDead(false);
	}

	/// <summary>
	/// ‘O—ñ‚Ì€–SŠÖ˜A
	/// </summary>
	/// <param name="is_dead">If set to <c>true</c> is_dead.</param>
	public void CallDead(bool is_dead = true) {
		animator.SetBool(animStates.DEAD.ToString(), is_dead);
	}
	public void CallRearDead(bool is_dead = true) {
		animator.SetBool(animStates.REAR_DEAD.ToString(), is_dead);
	}
	/// <summary>
	/// ë‹§ŠÖ˜A
	/// </summary>
	public void CallSkillState(bool is_front, bool is_skill_on = true) {
		if (is_front) {
			CallSkill(is_skill_on);
		}
		else {
			CallRearSkill(is_skill_on);
		}
	}
	public void CallSkill(bool is_skill_on = true) {
		animator.SetBool(animStates.SKILL.ToString(), is_skill_on);
	}
	public void CallRearSkill(bool is_skill_on = true) {
		animator.SetBool(animStates.REAR_SKILL.ToString(), is_skill_on);
	}

	/// <summary>
	/// ‘I‘ðŒãŒÂ“®‚é™
	/// </summary>
	/// <param name="is_select">If set to <c>true</c> is_select.</param>
	public void CallSelect(bool is_select) {
		// Remembered so that CallCheckSelect only acts after the last CallSelect was true.
		m_is_select = is_select;
		animator.SetBool(animStates.SELECT.ToString(), is_select);		
	}
	public void CallCheckSelect(bool is_select) {
		// m_is_select is not changed here. After CallSelect(true), CallCheckSelect(false) clears
		// SELECT and a later CallCheckSelect(true) sets it again. After CallSelect(false), both
		// calls do nothing.
		if (m_is_select) {
			animator.SetBool(animStates.SELECT.ToString(), is_select);
		}
	}

	/// <summary>
	/// ‚¨‚«‚©‚¦‰‰o
	/// </summary>
	/// <param name="is_shift">If set to <c>true</c> is_shift.</param>
	public void CallShift(bool is_shift) {
		animator.SetBool(animStates.SHIFT.ToString(), is_shift);
	}

	/// <summary>
	/// Œã—ñ‚©‚çŽn‚Ü‚é‚Æ‚«‚Ìˆ—
	/// </summary>
	public void CallRearEntry() {
		// ƒoƒbƒNƒAƒbƒv‚ÌŽ~‚Ü‚è–Ú•Wˆ—ƒtƒ‰ƒO
		animator.SetBool(animStates.EMPTY.ToString(), false);
		// ‘S“ªŠoƒQ[ƒWƒtƒ‰ƒO
		CallRearChangePossible(false);
	}
	public void CallRearEmpty() {
		// Besides marking the rear slot empty, it drops the charge gauge to 0. CallRearEntry
		// instead clears EMPTY and sets the gauge to 1.
		animator.SetBool(animStates.EMPTY.ToString(), true);
		CallChargeGaugeNonActive();
	}

	/// <summary>
	/// Œã—ñA‹x—pƒQ[ƒW
	/// </summary>
	/// <param name="is_possible">If set to <c>true</c> is_possible.</param>
	public void CallRearChangePossible(bool is_possible) {
		// Charge values used in this class are 2 when a change is possible, 1 when it is not, and
		// 0 for an inactive gauge.
		if(is_possible) {
			CallChargeGauge(2);
		}
		else {
			CallChargeGauge(1);
		}
	}
	/// <summary>
	/// Œã—ñA‹x—pƒQ[ƒW«³
	/// </summary>
	public void CallChargeGaugeNonActive() {
		CallChargeGauge(0);
	}

	/// <summary>
	/// Œã—ñA‚¨‚«‚©‚¦‚·‚é‚Æ‚«‚Ìˆ—
	/// </summary>
	public void CallChange() {
		// This class only ever sets CHANGE to true; it never writes false to it.
		animator.SetBool(animStates.CHANGE.ToString(), true);
	}
	void CallChargeGauge(int number) {
		animator.SetInteger(animStates.CHARGE.ToString(), number);
	}

	/// <summary>
	/// Slots fill from index 0 in a fixed order: freeze, seal, poison, curse, paralysis, fire. For
	/// example, with only seal and fire active, slot 0 shows buff_seal, slot 1 shows buff_fire, and
	/// slots 2 to 5 are hidden.
	/// </summary>
	public void UpdateStatusIcon(CharacterCore Chr)
	{
		///////////////////////////////
		// ‚·‚×‚Ä”ñ•\Ž¦‚É‚³‚¹‚Ä‚à‚ç‚é
		///////////////////////////////
		int iconIndex = 0;

		///////////////////////////////
		// ó‘Ôˆáí
		///////////////////////////////

		// ƒZ[ƒ‹ˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.FREEZE)) {
			// Each slot object must carry a UISprite; the sprite name is replaced on every call,
			// so a slot's picture depends on which statuses come before it.
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_freeze";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}

		// ˆÃˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.SEAL)) {
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_seal";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}

		// “ÅˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.POISON)) {
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_poison";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}
		// ‰µˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.CURSE)) {
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_curse";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}
		// •á•ió“®ˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.PARALYSIS)) {
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_paralysis";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}
		//‰Š’ƒŠƒ^[ƒ“ˆÙí
		if(iconIndex < STATUSICON_LIST_MAX && Chr.IsAbnormalStatus(AbnormalStatusDefine.eType.FIRE)) {
			UISprite statIcon = mStatusIconList[iconIndex].GetComponent<UISprite>();
			statIcon.spriteName = "buff_fire";
			mStatusIconList[iconIndex].SetActive(true);
			++iconIndex;
		}

		///////////////////////////////
		// —®‚¢
		///////////////////////////////

		// °@”ñ•\Ž¦
		for(int i = iconIndex; i < STATUSICON_LIST_MAX; ++i) {
			mStatusIconList[i].SetActive(false);
		}
	}

	public void ChangeActiveStatusIconParent(bool is_active)
	{
		// Shows or hides the whole icon group without changing which individual slots are active.
		mStatusIconParent.SetActive(is_active);
	}
}
