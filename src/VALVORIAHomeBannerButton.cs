/*
 * Turns one template banner row into a copy for each Home-category banner entry, each with its
 * sprite atlas loaded from an asset bundle. PostAction registers the template with Lobby_Home,
 * hides it, and asks attachBannerJsonToWait to run checkBannerFinish once the banner list JSON has
 * loaded. That coroutine waits for child loaders to finish and starts one getBanner per entry. It
 * then waits until every entry's "Bundle@Atlas" key has left banner_loading before it repositions
 * the grid and clears the progress entry. All coroutines run on the Lobby instance, not on this
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SystemCollec = System.Collections;
using Sys = System;
public class VALVORIAHomeBannerButton : VALVORIADefault {
	ILocationEntity hundle;
	/// <summary>
	/// Backed by Lobby_Home.originbannerline: the getter returns null and the setter does nothing
	/// when no Lobby_Home instance exists.
	/// </summary>
	GameObject origin{
		get{
			return ! LocationEntityBase<Lobby_Home>.getInstance() 
					? null 
					: LocationEntityBase<Lobby_Home>.getInstance().originbannerline
					;
		}
		set{
			if(LocationEntityBase<Lobby_Home>.getInstance())
			LocationEntityBase<Lobby_Home>.getInstance().originbannerline = value;
		}
	}
	public override void PostAction(){
		base.PostAction();
		hundle = LocationEntityBase<Lobby>.getInstance();
		origin = newpref;
		// The grid that holds the template is stored so checkBannerFinish can flag it for
		// repositioning once all copies exist.
		if(LocationEntityBase<Lobby_Home>.getInstance())
			LocationEntityBase<Lobby_Home>.getInstance().bannergrid = newpref.GetComponentInParent<UIGrid>();
		// The template itself stays hidden; only the copies made by getBanner are shown.
		origin.SetActive(false);

		LatePostAction();
	}

	/// <summary>
	/// Calls e at once if the banner list is already loaded, otherwise subscribes it to
	/// OnLoadAction. The loader component goes on the location of the existing banner JSON loader,
	/// or on Lobby as a fallback; with neither, it returns and e is never called.
	/// </summary>
	public static void attachBannerJsonToWait(string quename, Sys.Action e, ILocationEntity from = null){
		if(ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance())
			from = LoadUri.getLocation(ILoadJsonUserNlib<JsonData_BannerList, BannerList>.GetInstance().gameObject);

		if(! from)
			from = LocationEntityBase<Lobby>.getInstance();

		if(! from) return;

		LoadJsons_BannerList queInstance = from.gameObject.GetComponent<LoadJsons_BannerList>();
		// When Lobby_Home asks for a reload, the old loader is destroyed so a fresh one fetches
		// again, and the flag is cleared so only this call reloads.
		if(LocationEntityBase<Lobby_Home>.getInstance() && LocationEntityBase<Lobby_Home>.getInstance().reloadable_bannerinfo){
			UnityEngine.Object.DestroyImmediate(queInstance);
			queInstance = null;
			LocationEntityBase<Lobby_Home>.getInstance().reloadable_bannerinfo = false;
		}

		if(! queInstance)
			(queInstance = from.gameObject.AddComponent<LoadJsons_BannerList>()).callFrom = LoadJsons_BannerList.CallFromType.attachBannerJsonToWait;
		
		if(queInstance.isLoaded()){
			e();
		}else{
			queInstance.OnLoadAction += e;
		}
	}

	/// <summary>
	/// Holds one "Bundle@Atlas" key per started getBanner; the list becomes empty only after each
	/// started copy has finished. Duplicate keys are fine, because each getBanner removes a single
	/// occurrence.
	/// </summary>
	List<string> banner_loading = new List<string>();
	int assetLoadMaxCount = 1;
	int assetLoadedCount;
	void LatePostAction(){
		// Paired with RemoveProgressList at the end of checkBannerFinish, so Lobby_Home counts the
		// banners as loading until repositioning is done.
		LocationEntityBase<Lobby_Home>.getInstance().AddProgressList(origin);
	
		attachBannerJsonToWait(GetHashCode().ToString(), ()=>{
			// hundle is fetched again because this callback may run later, once the JSON finishes
			// loading.
			hundle = LocationEntityBase<Lobby>.getInstance();
			hundle.StartCoroutine(checkBannerFinish());
		});
	}

	IEnumerator checkBannerFinish(){
		// Ready once no LoadPrefabs component remains anywhere under the template.
		Sys.Func<bool> isReady = new Sys.Func<bool>(()=>{
			return
				! origin.GetComponentInChildren<LoadPrefabs>()
				;
		});

		while(! isReady()){
			yield return true;
		}

		// The count includes entries whose State is null, and those are skipped below, so it can
		// exceed the number of copies made.
		assetLoadMaxCount = LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == BannerList.CategoryEnum.Home.ToString() ).Count();

		foreach(var pair in LoadJsons_BannerList.getBanner().Where(c=>c.Value.Category == BannerList.CategoryEnum.Home.ToString()) ){
			// Entries with a null State get no copy and no key.
			if(pair.Value.State == null) continue;

			banner_loading.Add(pair.Value.Bundle + "@" + pair.Value.Atlas);

			hundle.StartCoroutine(getBanner(pair.Value, origin));
		}

		// Ends only after each getBanner started above has removed its key.
		while(banner_loading.Count > 0){
			yield return true;
		}

		while(! hundle.gameObject.activeInHierarchy){
			yield return true;
		}

		if(LocationEntityBase<Lobby_Home>.getInstance() && LocationEntityBase<Lobby_Home>.getInstance().bannergrid){
			Debug.LogWarning("reposition now banner");
			LocationEntityBase<Lobby_Home>.getInstance().bannergrid.repositionNow = true;
		}
		LocationEntityBase<Lobby_Home>.getInstance().repositionNow();
		yield return true;

		LocationEntityBase<Lobby_Home>.getInstance().RemoveProgressList(origin);
		LocationEntityBase<Lobby_Home>.getInstance().finishLoadDungeonBannerAction();
		
		UIScrollView scrollview = null;
		// After the grid has moved, the current banner's scroll view (if it has one) updates its
		// position to match the new content.
		if((scrollview = LocationEntityBase<Lobby_Home>.getInstance().currentbanner.GetComponent<UIScrollView>())){
			scrollview.UpdatePosition();
		}
	}

	/// <summary>
	/// Clones origin under the name "origin.name.Image", attaches the entry to APEvent_Lobby_Home,
	/// then waits for the atlas. It then finds the child named like origin_sprite and points that
	/// child's UISprite at banner.Image in the loaded atlas.
	/// </summary>
	public IEnumerator getBanner(BannerList banner, GameObject origin_sprite){
		GameObject copy = FactoryPrefab.Create(
			origin,
			Sys.String.Format("{0}.{1}", origin.name, banner.Image)
		);
		(copy.GetComponent<APEvent_Lobby_Home>() ?? copy.AddComponent<APEvent_Lobby_Home>()).myBanner = banner;

		FactoryAssetFromAssetBundle<UIAtlas> loader = new FactoryAssetFromAssetBundle<UIAtlas>();
		LocationEntityBase<Lobby>.getInstance().StartCoroutine(loader.loadAsync(banner.Bundle, banner.Atlas));
	
		// Each Next() yields a frame for as long as the predicate reports the atlas not yet
		// loaded.
		TryLoop loop = new TryLoop().setMethod(()=>{
			return ! loader.isLoaded;
		});

		while(loop.Next()){
			yield return true;
		}

		Transform sprite = copy.transform.Find(origin_sprite.name);
		UISprite spr = sprite.GetComponent<UISprite>();
		if(spr == null) spr = sprite.gameObject.AddComponent<UISprite>();

		spr.atlas = loader.LoadAsyncResult;
		spr.spriteName = banner.Image;

		// Inactive buttons are included, and only buttons whose tween target is this sprite get
		// all four states set to the same image.
		foreach(UIButton button in copy.GetComponentsInChildren<UIButton>(true)){
			if(button.tweenTarget == sprite.gameObject){
				button.disabledSprite	= banner.Image;
				button.hoverSprite		= banner.Image;
				button.pressedSprite	= banner.Image;
				button.normalSprite		= banner.Image;
			}
		}

		// Removing the key is what lets checkBannerFinish's wait loop end.
		string keyname = banner.Bundle + "@" + banner.Atlas;
		if(banner_loading.Contains(keyname))
			banner_loading.Remove(keyname);
		else
			Debug.LogWarning("not containts @ banner  ...{0}", keyname);
	}

}
