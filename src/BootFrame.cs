/*
 * Polls through queued checks until boot data is ready. StartCheckFinishReload sets initialized
 * once the profile, monster and guide managers exist and report finished reloading, or at once in
 * tutorial or without an account. StartCheckInitializedFunc holds a loading flag until initialized
 * is set and the main character prefab is cached, then runs the action.
 */
using System;
using UnityEngine;

public class BootFrame : LocationDefault<BootFrame> {
	public bool IsLocationReady;
	public bool initialized;

	public override void setMessageTable () {
		
	}

	static bool isTutorial {get{
			return !Account.isAccount || Account.IsTutorial;
		}}
	public static void StartCheckFinishReload() {
		Func<bool> isResources = () =>
				 OwnerProfileManager.getInstance() && MonsterManager.getInstance() && PlayerGuide.getInstance()
				&& OwnerProfileManager.getInstance().isFinishReload() 
				&& MonsterManager.getInstance() .isFinishReload()
				&& PlayerGuide.getInstance().isProgressFinish;

		// Appending the frame count gives each call's queue entry a distinct name within different
		// frames.
		QueboxCollection.createQueboxAndAddQue("StartCheckFinishReload." + Time.frameCount,() => {
			return getInstance() && (isTutorial || isResources());
		},() => {
			getInstance().initialized = true;
		});
	}
	public static void StartCheckInitializedFunc(Action act) {
		Func<PrefabData> getPrefab = () => PrefabCollection.getInstance().GetPrefab(OwnerProfileManager.LoadprefabCacheKey.OwnerProfile_mainCharacterCode.ToString());

		// The action's hash keys the loading flag, so the wait is cleared under the same key once
		// it finishes.
		var key = "StartCheckInitializedFunc." + act.GetHashCode();
		LoadBase.isLoading(true,key);
		QueboxCollection.createQueboxAndAddQue("checkBootframe.initialized",/*checkcode*/()=>{
			return getInstance() && getInstance().initialized && (isTutorial || getPrefab () != null);
		}, ()=> {		
			LoadBase.isLoading(false,key);
			act();
		});
	}	
}
