/*
 * Loads one named asset of type T from an asset bundle as a coroutine. It reuses a cached prefab
 * from PrefabCollection when one is present, and otherwise waits for or requests the bundle
 * download through AssetBundleDLFromXML. loadAsync does the core work: it reports its state
 * through isLoaded, error, waiting and LoadAsyncResult, and runs resourceLoadAsync for the bundle
 * request itself. Create runs loadAsync on an owner behaviour, counts pending loads in a static
 * counter and passes the result to callback. load and load<Tn> are synchronous variants that share
 * the same cache.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class FactoryAssetFromAssetBundle<T> where T : class
{
	/// <summary>
	/// Set to the asset the bundle request returned, before any copy is made; stays null unless
	/// resourceLoadAsync succeeds.
	/// </summary>
	public UnityEngine.Object LoadAsyncResultOriginAsset = null;
	/// <summary>
	/// Cleared at the start of loadAsync and set by setLoaded on each of its exits, error exits
	/// included, so callers polling it must also check error and LoadAsyncResult.
	/// </summary>
	public bool isLoaded{ set; get; }
	public string error = null;
	/// <summary>
	/// Holds a label for the wait loop that loadAsync or resourceLoadAsync is currently in;
	/// setLoaded resets it to null.
	/// </summary>
	public string waiting = null;
	public string mBundle = null;
	public string mResource = null;
	public PrefabCollection prefabcollection = null;
	/// <summary>
	/// Set when a load returned null while the bundle still listed the resource, which queues a
	/// bundle reload; afterwards it only decides whether a retry success is logged.
	/// </summary>
	public bool isRetory = false;
	/// <summary>
	/// Number of extra LoadAsync attempts resourceLoadAsync allows after a failed one; with 0, the
	/// first failure ends it with an error.
	/// </summary>
	public int retry_max_count = 0;
	/// <summary>
	/// When true, a fresh (non-cached) load of anything but an AudioClip asks AssetBundleDLFromXML
	/// to unload a one-time bundle afterwards.
	/// </summary>
	public bool ifOnetimeToUnload = true;
	/// <summary>
	/// Static in a generic class, so there is one lock object per closed type T, shared by all
	/// loaders of that type.
	/// </summary>
	private static object hundler = new object ();

	private float progress_max{ 
		get{ return 1f; }
	}

	/// <summary>
	/// Mirrors the bundle request's progress while resourceLoadAsync polls, and is set to 1 when it
	/// stops polling.
	/// </summary>
	private float progress { set;get;}

	public T LoadAsyncResult{ set; get; }

	/// <summary>
	/// Gets the bundle name and the result (null on error) of a load started by Create.
	/// </summary>
	public Action<string, T> callback;
	/// <summary>
	/// Static in a generic class, so this count is kept separately for each T, and isLock sees only
	/// Create calls for the same T.
	/// </summary>
	private static int creating = 0;

	/// <summary>
	/// True while a load started by Create has not finished.
	/// </summary>
	public static bool isLock() {
		return creating > 0;
	}

	/// <summary>
	/// Starts loading resource from bundle on owner; the result is kept in stage under the bundle
	/// name and passed to callback. False when owner cannot run the load.
	/// </summary>
	public bool Create(string resource, string bundle, MonoBehaviour owner, bool instantiate, LLBundle_StageAsset stage) {
		if (owner == null || !owner.gameObject.activeInHierarchy) {
			return false;
		}
		// Incremented before the coroutine starts and decremented in created once loadAsync has
		// run out.
		creating++;
		owner.StartCoroutine (created (loadAsync (bundle, resource, instantiate), bundle, stage));
		return true;
	}

	IEnumerator created(IEnumerator load, string bundle, LLBundle_StageAsset stage) {
		// Steps the inner loader by hand and passes on each value it yields, so the bookkeeping
		// below runs only after loadAsync has finished.
		while (load.MoveNext ()) {
			yield return load.Current;
		}
		creating--;
		// Only GameObject results go into the stage table; a null or other result leaves any
		// earlier entry for the bundle untouched.
		if (stage != null && LoadAsyncResult is GameObject) {
			stage.assets[bundle] = LoadAsyncResult as GameObject;
		}
		if (callback != null) {
			callback (bundle, LoadAsyncResult);
		}
	}

	/// <summary>
	/// Destroys a copy that Create made, once the caller has taken what it needs from it.
	/// </summary>
	public void Release(T obj) {
		if (obj is UnityEngine.Object) {
			UnityEngine.Object.Destroy (obj as UnityEngine.Object);
		}
	}

	/// <summary>
	/// Starts a GameObject loader on the BackGroundFrame instance, then yields once per pass for as
	/// long as the TryLoop's Next returns true, the loop being given a check that the loader has
	/// not finished.
	/// </summary>
	public static IEnumerator Load(string bundlename,string prefabname,T result){
		FactoryPrefabFromAssetBundle loader = new FactoryPrefabFromAssetBundle ();
		BackGroundFrame.getInstance ().StartCoroutine(loader.loadAsync(bundlename,prefabname));
		for(var loop = new TryLoop().setMethod(()=>{
			return !loader.isLoaded;
		});loop.Next();){
			yield return true;
		}
		result = loader.LoadAsyncResult as T;
	}


	/// <summary>
	/// Returns false rather than throwing when the bundle manager, the path or the loaded bundle
	/// table is missing; otherwise asks the bundle whether it holds path.
	/// </summary>
	public bool Contains(string name,string path){
		if (AssetBundleDLFromXML.instance == null) {
			Debug.LogWarning ("Missing asset of check Contains! \n ...{0},  {1}",name,path);
			return false;
		}

		if (string.IsNullOrEmpty (path)) {
			return false;
		}

		AssetBundle table = AssetBundleDLFromXML.instance.table (name);
		if (table == null) {
			Debug.LogWarning ("Missing asset table!\n ...{0}",name);
			return false;
		}


		return table.Contains (path);
	}

	private void setLoaded(){
		isLoaded = true;
		waiting = null;
		LoadBase.isLoadingHidden (false, this);
	}

	/// <summary>
	/// Works in stages. A cached prefab skips straight to copying. Otherwise the bundle is waited
	/// for, if it is already reserved or queued, or requested, and then the resource is loaded
	/// under the static lock and retried until a result arrives. Every exit calls setLoaded, and
	/// resultaction runs only when the method reaches its end.
	/// </summary>
	public IEnumerator loadAsync(string bundle, string resource ,bool instantiate = true, bool showinfo = true ,System.Action<FactoryAssetFromAssetBundle<T>> resultaction = null)
	{
		mBundle = bundle;
		mResource = resource;
		// Registers this loader as loading before any wait; setLoaded unregisters it, which is why
		// every exit path calls setLoaded.
		LoadBase.isLoadingHidden (true, this);
		isLoaded = false;
		// These lambdas read AssetBundleDLFromXML.instance again on each call, because the bundle
		// table only appears after a download finishes during the waits below.
		Func<ABundleHundler> getHundle = () => {
			return AssetBundleDLFromXML.instance == null ? null : AssetBundleDLFromXML.instance.hundle (bundle);
		};
		Func<AssetBundle> getAsset = () => {
			return AssetBundleDLFromXML.instance == null ? null : AssetBundleDLFromXML.instance.table(bundle);
		};
		Func<bool> isReserve = () => {
			return AssetBundleDLFromXML.instance != null && AssetBundleDLFromXML.instance.isLoadEntry(bundle);
		};
		Func<bool> isMissing = ()=>{
			return getAsset.Invoke() == null;
		};
		Func<bool> isError = () => {
			return getHundle.Invoke () == null ? true : getHundle.Invoke ().isError;
		};
		prefabcollection = PrefabCollection.getInstance ();
		UnityEngine.Object cachePrefab = null;
		Func<string,string,UnityEngine.Object> getPrefabCollection = (b,r)=>{
			if(prefabcollection && prefabcollection.ContaintsKey(b,r)){
				return prefabcollection.GetPrefab(b,r).prefab;
			}else{
				return null;
			}
		};
		// Nothing to do here: a cached prefab needs no bundle, so all the bundle waiting is
		// skipped.
		if((cachePrefab = getPrefabCollection.Invoke(bundle,resource)) != null){
		}else{
			if(AssetBundleDLFromXML.instance == null){
				Debug.Log ("Missing asset! \n ...{0},  {1}",bundle,resource);
				error = string.Format("Missing asset! @a\n ...{0},  {1}",bundle,resource);
				this.setLoaded ();
				yield break;
			} else if (isReserve.Invoke () && prefabcollection && prefabcollection.isReserve (bundle, resource) 
				&& PrefabCollection.isCollectable<GameObject> (bundle, resource)) {
				// Another loader has reserved this prefab in the collection, so this one waits for
				// the prefab to appear there instead of loading it a second time.
				if (!string.IsNullOrEmpty (resource)) {
					while (!prefabcollection.ContaintsKey (bundle, resource)) {
						waiting = "001-001";
						yield return true;
					}
				}
			} else if (isReserve.Invoke () && !PrefabCollection.isCollectable<GameObject> (bundle, resource)) {
				// The bundle is already queued but its result cannot be collected, so wait for the
				// bundle table itself, then check that it holds the resource.
				while (isMissing.Invoke ()) {
					waiting = "001-002";
					yield return true;
				}
				if (!string.IsNullOrEmpty (resource) && !getAsset.Invoke ().Contains (resource)) {
					Debug.LogWarning ("Missing asset! \n ...{0}: {1} / {2}: {3}",
						bundle, getAsset.Invoke (), 
						resource, isMissing.Invoke () ? "empty" : getAsset.Invoke ().Contains (resource).ToString ()
					);
					error = string.Format("Missing asset! @b\n ...{0},  {1}",bundle,resource);
					this.setLoaded ();
					yield break;

				}
			} else {
				// Nothing is queued for this bundle: request it, passing showinfo through, then
				// wait until its table exists.
				if (isMissing.Invoke ()) {
						AssetBundleDLFromXML.LoadFromKeys (new string[]{ bundle }, () => {
						}, showinfo , true);
					while (isMissing.Invoke ()) {
						waiting = "001-003";
						yield return true;
					}
					if (!string.IsNullOrEmpty (resource) && !getAsset.Invoke ().Contains (resource)) {
						Debug.LogWarning ("Missing asset! \n ...{0}: {1} / {2}: {3}",
							bundle, getAsset.Invoke (), 
							resource, isMissing.Invoke () ? "empty" : getAsset.Invoke ().Contains (resource).ToString ()
						);
						error = string.Format("Missing asset! @c\n ...{0},  {1}",bundle,resource);
						this.setLoaded ();
						yield break;
					}
				}
			}
		}

		// Read the cache again, since a reserving loader may have stored the prefab during the
		// waits above.
		cachePrefab = getPrefabCollection.Invoke (bundle, resource);
		waiting = "001-004";

		// An empty resource means only the bundle was wanted, so loading ends here with
		// LoadAsyncResult left null and resultaction not called.
		if (string.IsNullOrEmpty (resource)) {
			Debug.Log ("resource IsNullOrEmpty ...{0},{1},{2}", resource, bundle, typeof(T));
			this.setLoaded ();
			yield break;
		}

		if (cachePrefab != null) {
			// On the cached path, instantiate chooses between a new copy and the cached asset
			// itself; no lock is taken and no unload is requested.
			LoadAsyncResult = instantiate ? UnityEngine.Object.Instantiate (cachePrefab) as T : UnInstantiate<T>(cachePrefab);
		} else {
			object locker = hundler;
			lock (locker) {/// not reentrant method , for Unity Main Thread Exception
				while (true) {
					while (isMissing.Invoke ()) {
						waiting = "002-001";
						yield return true;
					}

					// Reserving before loading lets other loaders for the same bundle and resource
					// wait on the collection rather than load it again.
					if (prefabcollection && PrefabCollection.isCollectable<GameObject> (bundle, resource)) {
						prefabcollection.AddReserve (bundle, resource);
					}

					AssetBundle asset = getAsset.Invoke ();

					if (asset) {
						if (!string.IsNullOrEmpty (resource) && asset.Contains (resource)) {
							var resource_loader = resourceLoadAsync (asset, bundle, resource, instantiate);
							while (resource_loader.MoveNext ()) {
								waiting = "002-002";
								yield return true;
							}
						} else {
							Debug.LogWarning ("Missing asset! \n ...{0}: {1} / {2}: {3}",
								bundle, asset, 
								resource, isMissing.Invoke () ? "empty" : asset.Contains (resource).ToString ()
							);
							error = string.Format("Missing asset! @e\n ...{0},  {1}",bundle,resource);
							this.setLoaded ();
							yield break;
						}
					}

					// The outer loop ends only once a result exists; on a null result it yields a
					// frame and goes round again, first waiting for the table to be present.
					if (LoadAsyncResult != null) {
						if (isRetory) {
							Debug.LogWarning ("**************** Result Resource Retory Success... {0} @ {1}",bundle , resource);
						}
						break;
					} else {
						Debug.LogWarning ("**************** Result Resource is null !  to Retring...\n bundle : {0} / resource: {1} \n instantiate: {2} / LoadAsyncResult: {3} / LoadAsyncResultOriginAsset: {4}", bundle, resource, instantiate , LoadAsyncResult , LoadAsyncResultOriginAsset);


						if (!asset || asset.Contains (resource)) {
							isRetory = true;
							// The name check keeps at most one reload entry per bundle, however
							// many times the retry runs.
							if (AssetBundleDLFromXML.instance.ReloadAssetBundleEntiry.Where (c => c.name == bundle).Count () == 0) {
								AssetBundleDLFromXML.instance.ReloadAssetBundleEntiry.Add (new AssetBundleDLFromXML.ReloadEntryData () {
									name = bundle,
									showinfo = showinfo
								});
							}
							Debug.LogWarning (
								"....to Retry Load Bundle:  {0} @ {1}",
								bundle, resource
							);
						}
					}

					yield return true;
				}

				// Reached only after a fresh load, never on the cached path; the handle's one-time
				// setting is copied across before the unload is requested.
				if (ifOnetimeToUnload && typeof(T) != typeof(AudioClip)) {
					getHundle.Invoke ().isOnetimeLoaded = getHundle.Invoke ().onetime;
					AssetBundleDLFromXML.IfOnetimeIsUnload (bundle , null);
				}
			}
		}

		this.setLoaded ();
		if (resultaction != null) {
			resultaction.Invoke (this);
		}
	}

	/// <summary>
	/// Calls LoadAsync for resource as T and polls the request each frame. On the 11th frame on
	/// which the request reports done without an asset, since done_timeout is 10, the bundle is
	/// treated as broken.
	/// </summary>
	IEnumerator resourceLoadAsync(AssetBundle table ,string bundle , string resource ,bool instantiate)
	{
		int retry_count = 0;
		AssetBundleRequest request;
		while (true) {
			request = table.LoadAsync (resource, typeof(T));

			if (request == null) {
				Debug.LogWarning ("Missing asset request!\n ...{0},{1}", resource, typeof(T));
				error = string.Format("Missing asset request! \n ...{0},  {1}",bundle,typeof(T));
				yield break;
			}
			int isDone = 0;
			int done_timeout = 10;
			bool isSuccessed = false;
			Func<bool> isFinish = () => {
				// Success needs the table still alive, the request done and a non-null asset; a
				// request that is done but has no asset keeps being polled.
				return table && request.isDone && request.asset;
			};
			while (true) {
				try {
					// A destroyed table, the debug switch or an exception ends polling as a
					// failure, which then counts against retry_max_count below.
					if (!table || LoaderSetting.instance.Debug_Excep_FACTORYPREFAB) {
						Debug.LogError ("resource table is null ! @ {0} , {1}, {2}", bundle, resource , table);
						break;
					} else if (isFinish.Invoke ()) {
						isSuccessed = true;
						break;
					}
				} catch (Exception e) {
					Debug.LogError ("{0}\n{1}, {2}",e ,bundle, resource);
					break;
				}
				if (request.isDone && !request.asset) {
					isDone++;
					if (isDone > done_timeout) {
						Debug.LogWarning ("<color=#ff0000>( ! ) break .../ bundle: {0}/ resource: {1}/ type: {2}/ Contains:{3} / \nrequest.isDone: {4}, / request.asset: {5} / retry_count: {6}</color>", 
							bundle, resource ,typeof(T) , table.Contains(resource), request.isDone, request.asset , retry_count);
						// During boot, or with no frame or frame state, a broken request only
						// counts as a failed attempt and does not trigger a reboot.
						if(!BackGroundFrame.getInstance() || BackGroundFrame.getInstance().state == null || BackGroundFrame.getInstance().state.GetType() == typeof(LLState_BootFrame)){
							break;
						}
						// requestReboot makes sure only one reboot dialog appears however many
						// loaders get here; confirming it reboots with SkipBootFrame set.
						if (!AssetBundleDLFromXML.instance.requestReboot) {
							AssetBundleDLFromXML.instance.requestReboot = true;
							if (OneTimeMaskManager.instance) {
								OneTimeMaskManager.InMask (this, 0.3f, null);
							}
							Action dialogcallback = () => {
								LoaderSetting.SkipBootFrame = true;
                                OnBoot.instance.Reboot(null);
							};
							string resourceinfo = !Debug.isDebugBuild ? "broken" : string.Format ("debug info: {0}-{1}-{2}","broken", bundle, resource);
							AssetBundleDLFromXML.dialog ("AssetBundleDLFromXML.Error.Reboot", dialogcallback, new object[]{ resourceinfo });
						}
						// From here this coroutine yields forever and never finishes, so its
						// caller keeps waiting.
						while (true) {
							yield return true;
						}
					}
				}
				progress = request.progress;
				waiting = "003-001";
				yield return true;
			}
			progress = 1f;
			waiting = "003-002";

			// The collection stores the original asset; the caller gets a copy when instantiate is
			// true.
			if( isSuccessed ){
				LoadAsyncResultOriginAsset = request.asset;
				if (LoadAsyncResultOriginAsset) {
					LoadAsyncResult = instantiate ? UnityEngine.Object.Instantiate (LoadAsyncResultOriginAsset) as T : UnInstantiate<T> (LoadAsyncResultOriginAsset);
					if (prefabcollection) {
						prefabcollection.AddPrefabCollection<T> (bundle, resource, LoadAsyncResultOriginAsset as T);
					}
				}
				yield break;
			}

			// Example: with retry_max_count 2, retry_count reaches 3 on the third failed attempt,
			// which sets error and stops.
			retry_count++;
			if(retry_count > retry_max_count){
				Debug.LogError ("Missing resource!\n ...{0}, {1}, {2}", bundle, resource ,typeof(T));
				error = string.Format("Missing resource! \n ...{0}, {1}, {2}",bundle ,resource ,typeof(T));
				yield break;
			}

			yield return true;
		}
	}

	/// <summary>
	/// Synchronous load of any class type from the cache or from a bundle that is already
	/// downloaded; it never downloads, needs AssetBundleDLFromXML.instance to exist, and caches
	/// whatever Load returned, null included.
	/// </summary>
	public Tn load<Tn>(string name,string path) where Tn : class{
		PrefabCollection prefabcollection = PrefabCollection.getInstance ();
		if (prefabcollection && prefabcollection.ContaintsKey (name, path)) {
			return prefabcollection.GetPrefab (name , path).prefab as Tn; 
		}

		if (AssetBundleDLFromXML.instance.table(name) == null) {
			Debug.LogWarning ("missing assetbundle at {0}" ,name);
			return null;
		}
		Tn LoadResult = AssetBundleDLFromXML.instance.table (name).Load (path ,typeof(Tn)) as Tn;
		if (prefabcollection) {
			prefabcollection.AddPrefabCollection<Tn> (name, path, LoadResult);
		}

		return LoadResult;
	}

	/// <summary>
	/// Same as load&lt;Tn&gt; with Tn fixed to T.
	/// </summary>
	public T load(string name,string path){
		PrefabCollection prefabcollection = PrefabCollection.getInstance ();
		if (prefabcollection && prefabcollection.ContaintsKey (name, path)) {
			return prefabcollection.GetPrefab (name , path).prefab as T; 
		}

		if (AssetBundleDLFromXML.instance.table(name) == null) {
			Debug.LogWarning ("missing assetbundle at {0}" ,name);
			return null;
		}
		T LoadResult = AssetBundleDLFromXML.instance.table (name).Load (path ,typeof(T)) as T;

		if (prefabcollection) {
			prefabcollection.AddPrefabCollection<T> (name, path, LoadResult);
		}

		return LoadResult;
	}

	/// <summary>
	/// Returns the asset itself, not a copy; a GameObject gets an VALVORIAFactoryAssetFromAssetBundle
	/// component once so its decorator runs in Awake.
	/// </summary>
	public static Tnn UnInstantiate<Tnn>(UnityEngine.Object target) where Tnn : class  {
		if (typeof(Tnn) == typeof(GameObject)) {
			UnityEngine.Component component = (target as GameObject).GetComponent<VALVORIAFactoryAssetFromAssetBundle> ();
			if (component == null) {
				(target as GameObject).AddComponent<VALVORIAFactoryAssetFromAssetBundle> ();
			}
		}
		return target as Tnn;
	}
}

/// <summary>
/// Added to uncopied GameObjects by UnInstantiate; its Awake runs the VALVORIADefault decorator on
/// its own object, with the element marked as coming from this factory.
/// </summary>
public class VALVORIAFactoryAssetFromAssetBundle : MonoBehaviour {

	string ThisComponentAs = "VALVORIADefault Execute On Don't Instantiate GameObject";

	void Awake () {
		ILoadPrefabsDecorator initer = new VALVORIADefault ().Ready(null, new UriElement(){find="this 'find' is noInstantiate message" ,isVALVORIAFactoryAssetFromAssetBundle = true });
		initer.Execute (this.gameObject);
	}

}
