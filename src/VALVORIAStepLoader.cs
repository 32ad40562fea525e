/*
 * Registers an enemy-spawn limiter with StepLoaderController. An element with a step_id uses
 * checkStep mode. Otherwise, when no step is playing and step_load_max is above 0, it uses
 * checkLimiter mode. Both limiters return true early outside a quest menu, when returning home,
 * while a skill is in use, during battle while no character is running, or while the player guide
 * runs. For loaders under a StepLoaderController they compute a result and move that loader's
 * progress list accordingly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class VALVORIAStepLoader : VALVORIADefault {
	public override void preAction(){
		if(!string.IsNullOrEmpty(element.step_id)){
			this.SetLimiter_CheckStepNum();
		}else if(!StepLoaderController.IsStepPlaying && element.step_load_max > 0){
			this.SetLimiter_CheckMaxEnemy();
		}
		base.preAction();
	}

	void SetLimiter_CheckStepNum(){
		if(StepLoaderController.instance == null){
			Debug.LogWarning("null at StepLoaderController.instance");
			return;
		}
		StepLoaderController.instance.SetUriElement(element);

		Func<LoadPrefabs, UriElement,bool> checkLimiter = (LoadPrefabs loader, UriElement e)=>{

			if(LocationEntityBase<Quest>.getInstance() == null
				|| LocationEntityBase<QuestMainMenu>.getInstance() == null
				|| LocationEntityBase<QuestMainMenu>.getInstance().isBackToHome
			){
				return true;
			}
			if(
			  (SystemBase<SkillDialogController>.Instance != null && SystemBase<SkillDialogController>.Instance.use_skill) ||
			  (
				LocationEntityBase<QuestMainMenu>.getInstance() != null &&
				LocationEntityBase<QuestMainMenu>.getInstance().isBattle &&
				!APEvent_QuestMainMenu.Is_Character_Runing
			  )
			) {
				return true;
			}
			if(APEvent_PlayerGuide.IsPlayerGuideExec()) {
				return true;
			}
			if(this.isHaveStepLoader(loader.transform)){
				// In step mode the result only depends on whether the element has a step_id.
				bool result = !string.IsNullOrEmpty(e.step_id);
				progressListChange(ref result, ref tmpProgressList, ref loader);
				return result;
			}
			return false;
		};
		// The element is flagged Destroy before the limiter is handed over.
		element.Destroy = true;
		StepLoaderController.instance.setEnemyLimiter(StepLoaderController.LimiterMode.checkStep, checkLimiter, parent_transform.gameObject);
	}

	void SetLimiter_CheckMaxEnemy(){
		if(StepLoaderController.instance == null){
			Debug.LogWarning("null at StepLoaderController.instance");
			return;
		}

		Debug.LogWarning("SetLimiter_CheckMaxEnemy {0}", element.step_load_max);
		StepLoaderController.instance.SetUriElement(element);
		
		Func<LoadPrefabs, UriElement, bool> checkLimiter = (LoadPrefabs loader, UriElement e)=>{
			if(LocationEntityBase<Quest>.getInstance() == null
				|| LocationEntityBase<QuestMainMenu>.getInstance() == null
				|| LocationEntityBase<QuestMainMenu>.getInstance().isBackToHome
			){
				return true;
			}
			if(
				(SystemBase<SkillDialogController>.Instance != null && SystemBase<SkillDialogController>.Instance.use_skill) ||
				(
					LocationEntityBase<QuestMainMenu>.getInstance() != null &&
					LocationEntityBase<QuestMainMenu>.getInstance().isBattle &&
					! APEvent_QuestMainMenu.Is_Character_Runing
				)
			) {
				return true;
			}
			if(APEvent_PlayerGuide.IsPlayerGuideExec()){
				return true;
			}
			if(this.isHaveStepLoader(loader.transform)){
				// Needs the enemy tag, a seq or a max, and then compares the non-gimmick enemy
				// count with the controller's stored element's step_load_max. With a max of 5,
				// five enemies give true and four give false.
				bool result = (e.Tag == Define._tag_enemys || !string.IsNullOrEmpty(e.seq) || e.step_load_max > 0) //前提条件は満たした
						&& ObjectEnemy.GetAllCharactersExceptGimmick() != null
						&& ObjectEnemy.GetAllCharactersExceptGimmick().Length >= StepLoaderController.instance.GetUriElement().step_load_max; //この中に入るなら生成を抑制する
				progressListChange(ref result, ref tmpProgressList, ref loader);
				return result;
			}
			return false;
		};
		element.Destroy = true;
		StepLoaderController.instance.setEnemyLimiter(StepLoaderController.LimiterMode.checkLimiter, checkLimiter, parent_transform.gameObject);
	}

	/// <summary>
	/// Loaders whose progress list was cleared while their limiter result was true, together with
	/// the list recorded for each.
	/// </summary>
	Dictionary<LoadPrefabs, List<ILocationEntity.LocationProgressData>> tmpProgressList
		= new Dictionary<LoadPrefabs, List<ILocationEntity.LocationProgressData>>();
	/// <summary>
	/// The first true result for a loader records its ProgressList and clears it; a later false
	/// result assigns the recorded list back and drops the entry.
	/// </summary>
	void progressListChange(ref bool result, ref Dictionary<LoadPrefabs, List<ILocationEntity.LocationProgressData>> tmpProgressList, ref LoadPrefabs loader) {
		if (!tmpProgressList.ContainsKey(loader) && result != false) {
			Debug.Log("<color=#ffffff>progressListChange: {0}</color>", LoadUri.getUriName(loader.transform));
			tmpProgressList.Add(loader, loader.location_component.ProgressList);
			loader.location_component.ProgressList.Clear();
		}else if(tmpProgressList.ContainsKey(loader) && !result){
			loader.location_component.ProgressList = tmpProgressList[loader];
			tmpProgressList.Remove(loader);
		}
	}

	/// <summary>
	/// True if this transform or any ancestor has a StepLoaderController.
	/// </summary>
	bool isHaveStepLoader(Transform tfm){
		return (tfm.GetComponent<StepLoaderController>() != null) || tfm.parent != null && isHaveStepLoader(tfm.parent);
	}
}
