/*
 * Shows a battle start HUD inside a temporary root created beside a dialog. The layout is loaded
 * into the root, and a coroutine on BackGroundFrame's instance waits until loading ends and
 * isWaiting has counted down, then calls the callback. Show appends a step that plays the OUT
 * animation when an ECC_Animator_Controll is found and destroys the root when it ends, or destroys
 * the root at once when there is none. ShowTarget sets the wait to target_show_time and then runs
 * exec; ShowChallenge moves the loading dialog down by 112 and puts it back afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class BattleStartMessage_Staticfunction{
	public enum resource{
		UI_layout_HUD_challenge,
		UI_layout_HUD_target,
	}

	public static float target_show_time = 1.5f;
	/// <summary>
	/// Shared countdown in seconds; only ShowTarget sets it, so a ShowChallenge on its own fires as
	/// soon as loading ends.
	/// </summary>
	public static float isWaiting = 0.0f;

	public static void ShowTarget(QuestCheckTelegram telegram, System.Action exec){
		var parent	= DialogController.instance.transform;
		GameObject messageRoot = FactoryPrefab.Initialize (new GameObject (":BattleStartMessageController"), parent.parent.gameObject);
		isWaiting = target_show_time;

		System.Action callback = () => {
			BattleStartMessageTargetController.telegram = null;
			exec();
		};
		
		BattleStartMessageTargetController.telegram = telegram;
		BattleStartMessageController<BattleStartMessageTargetController>.root = messageRoot;
		Show (messageRoot, resource.UI_layout_HUD_target.ToString(), callback);
	}

	public static void ShowChallenge(QuestCheckTelegram telegram){
		Vector3 pos = new Vector3 (0f, -112f, 0f);
		var parent	= DialogLoadingController.getInstance().transform;
		GameObject messageRoot = FactoryPrefab.Initialize (new GameObject (":BattleStartMessageController"), parent.parent.gameObject);
		
		DialogLoadingController.getInstance().setPosition (pos);

		
		System.Action callback	= delegate(){
			DialogLoadingController.getInstance().setPosition (Vector3.zero);

			BattleStartMessageChallengeController.telegram = null;
		}; 
		
		BattleStartMessageChallengeController.telegram = telegram;
		BattleStartMessageController<BattleStartMessageChallengeController>.root = messageRoot;
		Show (messageRoot, resource.UI_layout_HUD_challenge.ToString(), callback);
	}

	private static void Show(GameObject root, string target, System.Action callback){
		
		var	child	= LoaderAttatch.CreateAutoComponentObjectFromIndex(root, target);
		
		// Appended after the caller's action, so the telegram is cleared and exec runs before the
		// root is removed.
		callback += delegate() {
			if (root) {
				ECC_Animator_Controll animator = root.GetComponentInChildren<ECC_Animator_Controll>();
				if (animator) {
					ECC_Animator_Controll.types state = ECC_Animator_Controll.types.OUT;
					animator.setBool(state, () => {
						Object.Destroy(root);
					}, true);
				} else {
					Object.Destroy(root);
				}
			}
		};

		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(checkCoroutine(callback));
	}

	private static IEnumerator checkCoroutine(System.Action callback){
		while(LoadBase.isLoading()){
			yield return true;
		}

		while(isWaiting > 0.0f){
			// Counts down on scaled time, so Time.timeScale changes the wait.
			isWaiting = isWaiting - Time.deltaTime;
			yield return true;
		}
		callback();
		yield return true;
	}
}
