/*
 * Pickup item that gives SP to a single player character, the first one of player type found in
 * the hit scan. Otherwise it counts down in battle time. It plays the alert animation after
 * mVanishStartTime; at mVanishTime it posts a disappearance message, plays the out animation and
 * removes itself.
 */
using UnityEngine;
using System.Collections;

public class GimmickActionAddSPItem : IGimmickActionImplement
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

		// A disabled hit collider means the item has already been disabled, for example by an
		// earlier execution or a chain. In that case it returns before giving SP or dying again;
		// the base scan and effect have still run.
		if(hit_collider != null && !hit_collider.enabled)
		{
			return;
		}

		ChangeEnable(false);
		foreach (var i in GetHitTargets(GimmickHitTarget.targetType.character))
		{
			// Only the first matching hit gets SP, because of the break; non-player characters
			// caught by the scan are skipped.
			if(ObjectPlayer.IsMatchType(i.gameObject))
			{
				i.core.GimmickAddSP(this);
				break;
			}
		}
		Death();
	}

	IEnumerator ItemVanishCoroutine()
	{
		// The elapsed time keeps counting across both loops, so mVanishTime is measured from
		// spawn, not from the alert.
		float vanishTime = 0.0f;
		while (vanishTime < mVanishStartTime)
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

        SystemBase<BattleNavigationController>.Instance.AddMessage("DISAPP_STM", null);
		mAnim.SetTrigger(animStates.OUT.ToString());

		Death();
		yield break;
	}
}
