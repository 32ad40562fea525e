/*
 * Pickup item that heals each living character returned by ObjectPlayer.GetCharacters when
 * triggered. Otherwise it counts down in battle time: it plays the alert animation after
 * mVanishStartTime, then at mVanishTime posts a disappearance message, plays the out animation and
 * removes itself. Update can zero both times to end the countdown early.
 */
using UnityEngine;
using System.Collections;

public class GimmickActionHealFrontItem : IGimmickActionImplement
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

		SystemBase<BattleNavigationController>.Instance.AddMessage( "APPEAR_HEAL", null );
		StartCoroutine(ItemVanishCoroutine());
	}

	public override void Execute()
	{
		Debug.Log("<color=#ff0000>hit item {0}</color>", name);
		base.Execute();
		ChangeEnable(false);

		foreach(var i in ObjectPlayer.GetCharacters())
		{
			// The core is looked up before the null check, and a missing object or core skips that
			// entry.
			var core = ObjectCharacterTemp.GetTemp<CharacterCore>(i);

			if(i == null || core == null)
				continue;

			// Characters whose gauge reports them dead are not healed.
			if (core.GaugeController.isAlive())
			{
				core.GimmickHeal(this);
			}
		}
		Death();
	}

	IEnumerator ItemVanishCoroutine()
	{
		// Time accumulates across both loops, so with a start time of 2 and a vanish time of 6,
		// the alert fires near 2 and the out near 6 after spawn.
		float vanishTime = 0.0f;
		while(vanishTime < mVanishStartTime)
		{
			vanishTime += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			yield return new WaitForEndOfFrame();
		}

		mAnim.SetTrigger(animStates.ALERT.ToString());

		while (vanishTime < mVanishTime)
		{
			vanishTime += SystemBase<TimeController>.Instance.GetBattleDeltaTime();
			yield return new WaitForEndOfFrame();
		}

        SystemBase<BattleNavigationController>.Instance.AddMessage("DISAPP_HEAL", null);
		mAnim.SetTrigger(animStates.OUT.ToString());

		Death();
		yield break;
	}
}
