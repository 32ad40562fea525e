/*
 * Drives the quest battle's flow. Turn steps and telops go through the turn and telop controllers
 * held by the Quest instance, and public flags tell other code which phase the battle is in. The
 * key enemy, boss, next wave and wave screen telops share one path. When the telop controller
 * calls back, a coroutine waits until the quest's progress has finished and the wave change has
 * left its Wait state. It then zeroes the telop's timer and runs the caller's action. gameClear
 * clears all enemies, stops enemy prefab loading and starts the result coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Utility;

public class QuestMainMenu : LocationDefault<QuestMainMenu> {
	public bool freeCameraActive = true;
	public bool menuInput;
	public bool fieldInput;
	public bool isAttack;		// turn flag..
	public bool isBattle;
	public bool isEvent;
	/// <summary>
	/// Quest's swap coroutine waits while this is true.
	/// </summary>
	public bool isNotChange;	// now changing characters
	public bool isItemClear;	// start false..
	public bool isKeyEnemyCameraWork;	// now keyenemy
	public float timeScale = 1.0F;
	public bool m_character_runing = false;
	public bool isBackToHome;
	public BattleCameraSwitchSetting.Cameratype current_camera_type;
	[SerializeField] public FieldInterface.PinchStatus pinch;

	/// <summary>
	/// Both controllers are read from the Quest instance on every access. Quest must exist and must
	/// have run its post action, which creates them.
	/// </summary>
	IBattleTurnController controller_turn {
		get {
			return LocationEntityBase<Quest>.getInstance().controller_turn;
		}
	}
	IActionTelop controller_telop {
		get {
			return LocationEntityBase<Quest>.getInstance().controller_telop;
		}
	}



	public void UnloadAssets ()
	{
	}


	public override void AutoComponentPostAction()
	{
		
		Debug.Log ("[delegete] AwakeScene step2...{0}",this.name);
		APEvent_QuestMainMenu.Game_Start();// for event..

		base.AutoComponentPostAction();
	}

	/// <summary>
	/// Advances the turn with this menu and the telop controller. The action is handed on to the
	/// turn controller.
	/// </summary>
	public void changeBattleTurning(Action action) {
		Debug.Log ("call! ...changeBattleTurning");
		controller_turn.Next<QuestMainMenu> (this, controller_telop, action);
	}

	public void gameStartTelop(Action action) {
		controller_turn.CallTelop (controller_telop, TelopDefines.Telop.GameStart, action);
	}

	public void gameOverTelop(Action action) {
		controller_turn.CallTelop (controller_telop, TelopDefines.Telop.GameOver, action);
	}

	/// <summary>
	/// The key enemy and boss telops also request the warning sound effect and can put a label on
	/// the telop.
	/// </summary>
	public void keyenemyTelop(Action action, string label) {
		var target = TelopDefines.Telop.Keyenemy;
		nextWaveTelopWaitControll (target, action, label);
		SystemBase<AudioManager2>.Instance.ReqSE (AudioClipsetting.CallSE.se_Warning.ToString(), null);
	}

	public void bossTelop(Action action, string label) {
		var target = TelopDefines.Telop.Boss;
		nextWaveTelopWaitControll (target, action, label);
		SystemBase<AudioManager2>.Instance.ReqSE (AudioClipsetting.CallSE.se_Warning.ToString(), null);
	}

	public void nextWaveTelop(Action action) {
		var target = TelopDefines.Telop.Nextwave;
		nextWaveTelopWaitControll (target, action);
	}

	public void nextWaveScreen(Action action) {
		var target = TelopDefines.Telop.WaveScreen;
		nextWaveTelopWaitControll (target, action);
	}

	/// <summary>
	/// The label is written right after CallTelop. This needs the telop controller to be an
	/// ActionTelopAnimator that holds a coroutine named after the telop.
	/// </summary>
	void nextWaveTelopWaitControll(TelopDefines.Telop teloptarget, Action action, string label = null) {
		Action org = delegate() {
			
			StartCoroutine (checkEndcoroutine (() => {
				Debug.Log("QuestMainMenu.nextWaveScreen. isProgressFinish ok");	
				telopAnimatorEnd(teloptarget);
				action();
				return;
			}));
			return;
		};

		controller_turn.CallTelop (controller_telop, teloptarget, org);
		if(!string.IsNullOrEmpty(label)) ((controller_telop as ActionTelopAnimator).getCoroutine (teloptarget.ToString())).labelObject.text = label;
	}

	/// <summary>
	/// Polls each frame until the quest reports isProgressFinish and the wave change is not Wait,
	/// then calls back once.
	/// </summary>
	IEnumerator checkEndcoroutine(Action callback) {
		Debug.Log ("QuestMainMenu.checkEndcoroutine...");
		while(!LocationEntityBase<Quest>.getInstance().isProgressFinish || BattleTurnController.GetInstance().isChangeFromWave == BattleTurnController.ChangeFromWavePoint.Wait){
			yield return true;
		}
		Debug.Log ("to callcack");
		callback ();
		yield break;
	}

	void telopAnimatorEnd(TelopDefines.Telop teloptarget) {
		var telop = (controller_telop as ActionTelopAnimator).getCoroutine (teloptarget.ToString ());
		if(telop != null)telop.timer = 0;
	}

	/// <summary>
	/// Every non-null enemy first gets ChangeHideStatus(false, false). A living, active enemy,
	/// while the main menu exists, then goes through toDeath with an empty callback. Any other is
	/// destroyed at once. After that, every LoadPrefabs coroutine under the step loader is stopped.
	/// </summary>
	public void deathAllEnemy() {
		if (ObjectEnemy.GetCharacters () != null) 
		if (ObjectEnemy.GetCharacters ().Length > 0) {
			foreach (var enemy in ObjectEnemy.GetCharacters ()) {
				if (enemy == null)continue;
				var core = ObjectCharacterTemp.GetTemp<CharacterCore> (enemy);
				var gauge = ObjectCharacterTemp.GetTemp<GaugeController> (enemy);
				core.ChangeHideStatus (false, false);
				if (gauge != null && gauge.isAlive() && LocationEntityBase<QuestMainMenu>.getInstance() != null  && enemy.activeSelf) {
					core.toDeath (this, ()=> {});
				} else {
					GameObject.Destroy (enemy);
				}
			}
		}
		foreach(var yield in StepLoaderController.instance.GetComponentsInChildren<LoadPrefabs>()){
			yield.StopAllCoroutines();
		}

	}
	 
	/// <summary>
	/// Enemies are cleared and field input turned off before the result coroutine starts. The clear
	/// voice plays on the current target player's core.
	/// </summary>
	public void gameClear(Action action) {
		deathAllEnemy();
		LocationEntityBase<QuestMainMenu>.getInstance().fieldInput = false;
		StartCoroutine (BattleTurnController.instance.callGameResultCoroutine(action));
		CharacterCore core = ObjectCharacterTemp.GetTemp<CharacterCore>(FieldInterface.TargetPlayer);
		AudioClipsetting.play (AudioClipsetting.Call.game_clear, core, false, null);
		SystemBase<AudioManager2>.Instance.ReqSE (AudioClipsetting.CallSE.se_StageClear.ToString(), null);
	}

	/// <summary>
	/// Passes the alpha straight to BackGroundFrame.
	/// </summary>
	public static void ScreenAlpha(float set){
		BackGroundFrame.ScreenAlpha (set);
	}

}
