/*
 * Owns the owner profile loaders and preloads the leader character and quest map prefabs. The
 * collection property creates one LSUser_OwnerProfileManager on this gameObject. Reload replaces
 * the loader components for the chosen list and records them in loader, which isFinishReload
 * checks. The PreloadAssets coroutines run on this location's instance. They wait for master data,
 * load a prefab from an asset bundle, and keep it locked in PrefabCollection under a
 * LoadprefabCacheKey name. Both public entry points return at once during the tutorial.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


public class OwnerProfileManager : Lobby_Basic<OwnerProfileManager>
{
	public bool isMainCharacterLoadstart;
	public List<ILoadStreamUser> loader = new List<ILoadStreamUser>();
	
	#region 必要なメモリ
	public override string AutoComponentName() { return null; }
	public override void setMessageTable() { }
	#endregion

	#region ロードの実装
	protected override ILoadStreamUserCollection<OwnerProfileManager> getLSUserCollectionClass(){
		// collection always holds an LSUser_OwnerProfileManager of this type, so the cast does not
		// yield null.
		return collection as ILoadStreamUserCollection<OwnerProfileManager>;
	}
	object _collection = null;
	object collection{
		get{
			if(_collection==null)
				_collection = new LSUser_OwnerProfileManager<OwnerProfileManager>{ gameObject = base.gameObject };
			return _collection;
		}
	}

	void _Reload()
	{
		Debug.Log("call OwnerProfileManager.Reload...");
		// Cleared so isFinishReload checks only the components added by this reload.
		loader.Clear();
		var _collection = (collection as LSUser_OwnerProfileManager<OwnerProfileManager>);
		foreach(var com in _collection.ReloadList())
		{
			// An existing component of the same type is removed first so AddComponent makes a
			// fresh loader that loads again. DestroyImmediate removes it at once rather than at
			// frame end.
			var component = _collection.gameObject.GetComponent(com);
			if(component!=null) DestroyImmediate(component);
			loader.Add(_collection.gameObject.AddComponent(com) as ILoadStreamUser);
		}
	}
	
	void _ReloadMinimum()
	{
		Debug.Log("call OwnerProfileManager.Reload minimum...");
		loader.Clear();
		var _collection = (collection as LSUser_OwnerProfileManager<OwnerProfileManager>);
		foreach(var com in _collection.MinimumReloadList())
		{
			var component = _collection.gameObject.GetComponent(com);
			if(component!=null) DestroyImmediate(component);
			loader.Add(_collection.gameObject.AddComponent(com) as ILoadStreamUser);
		}
	}

	/// <summary>
	/// Before any reload the list is empty: the loaders of the location's first load are checked.
	/// A loader waiting on a relogin or a retry is not finished.
	/// </summary>
	public bool isFinishReload(){
		// A type with no matching component maps to null and makes the result false.
		var list = loader.Count == 0 ? getLSUserCollectionClass().List().Select(c => GetComponent(c) as ILoadStreamUser) : loader;
		return list.All(c=>c != null && c.isLoaded() && c.isUnRecovering());
	}

	/// <summary>
	/// The default false reloads only the profile loader; true also reloads the last quest info.
	/// </summary>
	public static void Reload(bool isNormalReload = false){
		if(isNormalReload)
			LocationEntityBase<OwnerProfileManager>.getInstance()._Reload();
		else
			LocationEntityBase<OwnerProfileManager>.getInstance()._ReloadMinimum();
	}
	#endregion
	
	public enum LoadprefabCacheKey
	{
		None,
		OwnerProfile_mainCharacterCode,
		OwnerProfile_getQuestMapModel,
		VALVORIAOpeningMovie_loadTutorialAsset,
	}

	[System.Serializable]
	public static class PreloadAssets
	{
		/// <summary>
		/// Set by checkLeaderCharacter before getLeaderCharacter reads its bundle and code.
		/// </summary>
		static UserProfile OwnerProfile;
		static IEnumerator getLeaderCharacter()
		{
			LocationEntityBase<OwnerProfileManager>.getInstance().isMainCharacterLoadstart = true;

			// マスターデータロード(NLib)完了待ち
			while(ILoadJsonUserDefault<MstMonster>.GetInstance() == null || ! ILoadJsonUserDefault<MstMonster>.GetInstance().isLoaded())
			{
				yield return true;
			}
			
			Debug.Log("<color=#fff000>...1. getLeaderCharacter : {0}, {1}</color>", OwnerProfile.mainCharacterBundle, OwnerProfile.mainCharacterCode);
			
			while(! AssetBundleDLFromXML.instance.OnBootIsLoaded)
			{ 
				yield return true;
			}

			Debug.Log("<color=#fff000>...2. getLeaderCharacter : {0}, {1}</color>", OwnerProfile.mainCharacterBundle, OwnerProfile.mainCharacterCode);

			FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle();

			// The bundle load runs as its own coroutine on the manager and is polled here each
			// frame.
			LocationEntityBase<OwnerProfileManager>.getInstance().StartCoroutine(loader.loadAsync(OwnerProfile.mainCharacterBundle, OwnerProfile.mainCharacterCode, true, false));
			while(! loader.isLoaded)
			{
				yield return true;
			}
			// LoadAsyncResult is destroyed, while LoadAsyncResultOriginAsset is what gets stored
			// below.
			MonoBehaviour.Destroy(loader.LoadAsyncResult);

			Debug.Log("...3. getLeaderCharacter. finish @ {0} / {1}", OwnerProfile.mainCharacterBundle, OwnerProfile.mainCharacterCode);
			PrefabCollection.getInstance().AddLockedPrefabCollection(
				OwnerProfile.mainCharacterBundle, 
				OwnerProfile.mainCharacterCode, 
				loader.LoadAsyncResultOriginAsset as GameObject,
				LoadprefabCacheKey.OwnerProfile_mainCharacterCode.ToString()
			);


			
			// The home character is refreshed only if a Lobby_Home instance exists.
			if(LocationEntityBase<Lobby_Home>.getInstance()) {
				LocationEntityBase<Lobby_Home>.getInstance().Load_HomeCharacter();
			}
		}
		
		/// <summary>
		/// Waits for both the last quest info and the quest category list to finish loading.
		/// </summary>
		static IEnumerator getQuestMapModel(QuestInfo quest)
		{
			// マスターデータロード(NLib)完了待ち
			while
			(
				ILoadJsonUserNlib<JsonData_QuestLastInfo,global::QuestLastInfo>.GetInstance() == null ||
				(
					! ILoadJsonUserNlib<JsonData_QuestLastInfo,global::QuestLastInfo>.GetInstance().isLoaded() ||
					ILoadJsonUserDefault<global::QuestCategList>.GetInstance() == null ||
					! ILoadJsonUserDefault<global::QuestCategList>.GetInstance().isLoaded()
				)
			)
			{
				yield return true;
			}
			
			// A null quest falls back to the last quest info.
			if(quest == null)
				quest = LoadJsons_QuestLastInfo.GetInfo();

			Debug.Log("getQuestMapModel: {0}", quest.ToString());

			QuestCategList currentQuest = null;
			// The first category whose mapId matches is used.
			foreach(var q in ILoadJsonUserDefault<QuestCategList>.GetInstance().GetAll())
			{
				if(q.Value.mapId == quest.mapId)
				{
					currentQuest = q.Value;
					break;
				}
			}

			// With no match, a dialog is shown and the coroutine ends with no map cached. Closing
			// the dialog sends the frame back to boot.
			if(currentQuest == null)
			{
				Debug.LogWarning(" ...getQuestMapModel : missing currentQuest");
				DialogController.setActive(
					Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "getQuestMapModel.nothing").Split(','),
					() => DialogController.setActive(false, () => {
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					})
				);
				yield break;
			}

			FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle();
			
			LocationEntityBase<OwnerProfileManager>.getInstance().StartCoroutine(loader.loadAsync(currentQuest.bundle, currentQuest.resource, true, false));
			while(! loader.isLoaded)
			{
				yield return true;
			}
			MonoBehaviour.Destroy(loader.LoadAsyncResult);
			
			Debug.Log("..getQuestMapModel. finish @ {0} / {1}", currentQuest.bundle, currentQuest.resource);

			PrefabCollection.getInstance().AddLockedPrefabCollection(
				currentQuest.bundle, 
				currentQuest.resource, 
				loader.LoadAsyncResultOriginAsset as GameObject,
				LoadprefabCacheKey.OwnerProfile_getQuestMapModel.ToString()
			);
		}


		public static void startLeaderCharacterCoroutine(UserProfile profile) 
		{
			if(Account.IsTutorial)
			{
				return;
			}

			LocationEntityBase<OwnerProfileManager>.getInstance().StartCoroutine(checkLeaderCharacter(profile));
		}
	
		static IEnumerator checkLeaderCharacter(UserProfile profile)
		{
			while(ILoadJsonUserDefault<MstMonster>.GetInstance() == null ||
					(
						! ILoadJsonUserDefault<MstMonster>.GetInstance().isLoaded()
					)
				)
			{
				yield return true;
			}

			bool toReload = true;
			// The reload is skipped only when the home character has the same inventoryId as the
			// profile's leader and the leader prefab is still cached.
			if(LocationEntityBase<Lobby_Home>.getInstance() && LocationEntityBase<Lobby_Home>.getInstance().homeChara != null && 
				profile.inventoryLeader != null &&
				profile.inventoryLeader.inventoryId == LocationEntityBase<Lobby_Home>.getInstance().homeChara.inventoryId)
			{
				//更新がいらない判定
				if(PrefabCollection.getInstance().GetPrefab(LoadprefabCacheKey.OwnerProfile_mainCharacterCode.ToString()) != null)
				{
					toReload = false;
				}
			}

			// Stored before the load so getLeaderCharacter uses this profile.
			OwnerProfile = profile;
			if(toReload)
			{
				// The old locked prefab is released before the new one is loaded.
				PrefabCollection.getInstance().Remove_lockedprefabs(LoadprefabCacheKey.OwnerProfile_mainCharacterCode.ToString());
				var loader = getLeaderCharacter();
				// getLeaderCharacter is stepped inline, so this coroutine ends only when the
				// leader is cached.
				while(loader.MoveNext())
					yield return true;
			}
		}


		public static void startMapLoadCoroutine(QuestInfo quest = null) 
		{
			if(Account.IsTutorial)
			{
				return;
			}

			// The previous map model is released first, so if getQuestMapModel finds no category,
			// nothing stays cached under this key.
			PrefabCollection.getInstance().Remove_lockedprefabs(LoadprefabCacheKey.OwnerProfile_getQuestMapModel.ToString());
			// コルーチン開始
			LocationEntityBase<OwnerProfileManager>.getInstance().StartCoroutine(getQuestMapModel(quest));
		}
	}
}
