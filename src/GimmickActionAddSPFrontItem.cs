/*
 * Pickup item that gives SP to each character returned by ObjectPlayer.GetCharacters when
 * triggered. Otherwise it counts down in battle time, plays the alert animation after
 * mVanishStartTime, then at mVanishTime posts a disappearance message, plays the out animation and
 * removes itself. Update can cut that countdown short.
 */
using UnityEngine;
using System.Collections;

public class GimmickActionAddSPFrontItem : IGimmickActionImplement
{
	public enum animStates
	{
		NONE,
		IN,
		ALERT,
		OUT,
	}

	UnityEngine.Animator mAnim;

	void Update()
	{
		if (LocationEntityBase<QuestMainMenu>.getInstance () == false) {
			return;
		}

		if (LocationEntityBase<QuestMainMenu>.getInstance ().isItemClear) {
			mVanishStartTime = 0.0f;
			mVanishTime = 0.0f;
		}

		if (SystemBase<SkillDialogController>.Instance.use_skill) {
			NGUITools.SetLayer (this.gameObject, Define._layer_Cutin);
		} else {
			NGUITools.SetLayer (this.gameObject, Define._layer_Layer3D);
		}
	}

	public override void Init()
	{
		base.Init();

        mAnim = gameObject.GetComponent<UnityEngine.Animator>();

		SystemBase<BattleNavigationController>.Instance.AddMessage( "APPEAR_STM", null );	
		StartCoroutine(ItemVanishCoroutine());
	}

	public override void Execute()
	{
		Debug.Log("<color=#ff0000>hit item {0}</color>", name);
		base.Execute();
		ChangeEnable(false);

		foreach (var i in ObjectPlayer.GetCharacters())
		{
			ObjectCharacterTemp.GetTemp<CharacterCore>(i).GimmickAddSP(this);
		}
		Death();
	}

	IEnumerator ItemVanishCoroutine()
	{
		// vanishTime is cumulative, so mVanishTime counts from spawn, not from the alert. With a
		// start time of 3 and a vanish time of 5, the alert fires near 3 and the out trigger near
		// 5, in battle-time units.
		float vanishTime = 0.0f;
		while (vanishTime < mVanishStartTime)
		{
			vanishTime += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			yield return new WaitForEndOfFrame();
		}

		// The trigger name comes from the enum member's name, so it must match the Animator
		// parameter exactly.
		mAnim.SetTrigger(animStates.ALERT.ToString());

		while (vanishTime < mVanishTime)
		{
			vanishTime += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			yield return new WaitForEndOfFrame();
		}

        SystemBase<BattleNavigationController>.Instance.AddMessage("DISAPP_STM", null);
		mAnim.SetTrigger(animStates.OUT.ToString());

		Death();
		yield break;
	}
}
