/*
 * Pickup item that gives SP to every entry of the all-player list when triggered. If nobody
 * triggers it, it counts down in battle time. After mVanishStartTime it plays the alert animation.
 * After mVanishTime it posts a disappearance message, plays the out animation and removes itself.
 */
using UnityEngine;
using System.Collections;

public class GimmickActionAddSPAllItem : IGimmickActionImplement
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

		// Zeroing both times makes each loop in the vanish coroutine exit at its next check, so
		// the item skips straight to its alert and out steps and dies early.
		if (LocationEntityBase<QuestMainMenu>.getInstance ().isItemClear) {
			mVanishStartTime = 0.0f;
			mVanishTime = 0.0f;
		}

		// While a skill is in use the item is moved onto the cut-in layer; otherwise it is
		// returned to the normal 3D layer, and this is checked every frame.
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

		foreach(var i in ObjectPlayer.GetAllPlayerList())
		{
			ObjectCharacterTemp.GetTemp<CharacterCore>(i).GimmickAddSP(this);
		}
		Death();
	}

	IEnumerator ItemVanishCoroutine()
	{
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
