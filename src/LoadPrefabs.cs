using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyQuery;
using System.Xml;

using UnityEngine;

public class LoadPrefabs : LoadBase {
	public LoadPrefabs(){
		LoadResult = new Dictionary<object,LoadResultFormat>();
		callback = (()=>{});
		customlimiter = ((loader, item) => false);
	}
	private class LoadResultFormat {
		public GameObject gameObject;
		public bool finished;
	}
	private Dictionary<object, LoadResultFormat> LoadResult;
	private static object hundler = new object();
	public bool isProgressFinish {
		get{
			if (elements != null) {
				// Done only when every element has a finished entry; a loader with no elements
				// counts as done.
				return elements.values.Count <= LoadResult.Where ((c)=>c.Value.finished).Count ();
			}else{
				return true;
			}
		}
	}
	[SerializeField]
	public bool processed;
	[SerializeField]
	private string uri;
	public string basedirectory;
	public string decorator;
	public string assetbundle;
	public XmlElement childnode;
	public Action callback;

	private Func<LoadPrefabs, UriElement, bool> customlimiter;

	public LoadPrefabs setCustomLimier(StepLoaderController.CustomLimiterSetting setting) {
		customLimiterSetting = setting;
		customlimiter = customLimiterSetting.method;
		return this;
	}
	public LoadPrefabs setCustomLimier(Func<LoadPrefabs, UriElement, bool> func) {
		customlimiter = func;
		return this;
	}
	public string include_parameter;
	public LoadPrefabs setChildnodeFromIndex (string index) {
		UriPrefabs.setChildnodeFromIndex (this, index);
		return this;
	}
	public XmlDocument custom_configure;
	public LoadPrefabs setCustomConfigure (string filename) {
		custom_configure = FactoryUriList.get (filename);
		return this;
	}
	public LoadPrefabs parent;

	public ILocationEntity location_component;
	public StepLoaderController.CustomLimiterSetting customLimiterSetting;

	protected override void LoaderAwake () {
		uri = LoadUri.getUriName (transform);
		if (location_component == null) {
			location_component = LoadUri.getLocation (gameObject);
		}
		if (location_component == null) {
			return;
		}
		location_component.AddProgressList (this.gameObject);
	}

	public XmlDocument myConfigure;
	public string selectNodeString;
	public string selectNodeStringWildcard;
	public bool isParent;
	protected override void LoaderStart () {
		myConfigure = UriPrefabs.getConfigure (this);
		selectNodeString = LoadUri.getSelectNodeString (transform);
		selectNodeStringWildcard = LoadUri.getSelectNodeStringWildcard (transform);
		isParent = parent != null;
			UriPrefabs.loadSetting (myConfigure, this);
		uriPrefabsContainer = new UriPrefabsContainer (this);
	}
	protected override void LoaderPostStart (){
		uriPrefabsContainer.getParams (this);
		uriPrefabsContainer = null;
		base.LoaderPostStart();
	}
	protected override UriPrefabsContainer LoaderStartAsync () {
		return UriPrefabs.loadSettingAsync (myConfigure, uriPrefabsContainer);
	}
	protected override IEnumerator ImplementLoad () {
		if (location_component == null) {
			ToDestroy();
			yield break;
		}
		if (elements == null) {
			ToDestroy();
			yield break;
		}

		var eter = Execute (elements.values.ToArray());

		while (eter.MoveNext ()) {
			yield return true;
		}
		yield break;
	}
	private float maxframetime
	{
		get {
			// Example: targetFrameRate 60 with loadprefabMaxFrametime 0.5 gives about 0.0083 s. If
			// targetFrameRate is -1, the result is negative and every step yields.
			return 1f / Application.targetFrameRate * LoaderSetting.loadprefabMaxFrametime;
		}
	}
	private float deltatime
	{
		get
		{
			return Time.unscaledDeltaTime;
		}
	}
	public UriElement element {
		get{
			return valvoria.element;
		}
		set{valvoria.element = value;}
	}
	[SerializeField]
	public ILoadPrefabsDecorator valvoria;
	public static bool isAssetBundlePreload(UriElement element) {
		if (element.name == "preload" && element.resource == "dummy") {
			return true;
		}
		return false;
	}
	private bool isActive {
		get {
			return this != null && gameObject != null;
		}
	}
	IEnumerator Execute (UriElement[] values) {
		// No lock here: a monitor taken in a coroutine stays held across its frames, and a loader
		// left unfinished (its screen gone) held it for good against a host on another thread.
		{
			while (! FactoryPrefabFromUriElement.isReady) {
				Debug.Log ("....FactoryPrefabFromUriElement.isReady @ {0}", LoadUri.getUriName (transform));
				yield return true;
			}
			var processcount = 0;

			foreach (UriElement item in values) {
				// Elements above the configured debug level are marked finished without loading,
				// so isProgressFinish can still complete.
				if (LoaderSetting.instance.Debug_LoadPrefab_Level < item.Debug) {
					LoadResult.Add (item, new LoadResultFormat () { finished = true });
					continue;
				}
				while (isActive && customlimiter (this, item)) {
					yield return true;
				}
				if (! isActive) {
					yield break;
				}
				if (! string.IsNullOrEmpty (include_parameter)) {
					item.include_parameter = include_parameter;
				}
				// valvoria is per-instance state, and the element property below reads through it, so
				// element means the current item only after this line.
				valvoria = getLPDecorate (item.decorat).Ready (transform.parent, item);
				valvoria.loadprefab = this;
				Action<ILoadPrefabsDecorator, UriElement> executeVALVORIA = (_valvoria, _element) => {
					nowexecuteVALVORIA (_valvoria, _element);
				};

				var factory = new FactoryPrefabFromUriElement ();
				StartCoroutine (factory.LoadFromUriElement (element, this));
				while (! factory.result.loaded) {
					yield return true;
				}
				GameObject result = factory.result.gameObject;

				var resultformat = new LoadResultFormat () { gameObject = result };
				LoadResult.Add (element, resultformat);
				
				if (isAssetBundlePreload (element)) {
				} else 
				if (isSequence (element)) {
					ISequenceHundle sequece = ISequenceHundle.factoryOfSequence (this, element);
					APEvent_VSequence_UI.sequencer = sequece;
					executeVALVORIA (valvoria, element);
					// The sequence may substitute the element, and the later include and child
					// steps use the substituted one.
					element = sequece.postVALVORIA (valvoria).element;
					while (! sequece.isFinish ()) {
						yield return new WaitForSeconds(LoaderSetting.loader_sequence_check_interval);
					}
					sequece.close ();
				}else{
					executeVALVORIA (valvoria, element);
				}
				if (! string.IsNullOrEmpty (element.include_source_name)) {
					UriListInclude _UriListInclude = new UriListInclude ();
					UriListInclude _instance =  _UriListInclude.Set (this, element.include_source_name, element.include_content_id);
					while (! _instance.result) {
						yield return true;
					}
					LoadPrefabs include = executeInclude (element, result, _instance.result);
					// Waits until the included loader is done (it has built its items and is gone)
					// or deactivated, so included content is built before the next sibling.
					while (include.processed == false && include.gameObject.activeSelf) {
						yield return true;
					}
				}

				if (isInstiate(element) && element.childcontent != null){
					if (! result) {
						Debug.LogError ("LoadPrefabs...result is null \n{0}\n {1}\n {2}\n {3}\n {4}",LoadUri.getUriName (transform), element.assetbundle, element.resource, element.name, element.find);
						Debug.LogError ("LoadPrefabs...\n{0}, {1}", result, resultformat.gameObject);
					}else{
						// Child content is started but not waited for, so siblings can continue
						// while children load.
						LoadPrefabs childen = executeChildcontent (element, result, element.childcontent);
					}
				}
				resultformat.finished = true;
				processcount++;

				// Yields only when the last frame overran the budget, so several elements can be
				// built in one frame.
				if (maxframetime < deltatime) {
					Debug.LogWarning ("LoadPrefabs is too slow...{0}/ {1}", deltatime, maxframetime);
					yield return true;
				}
				
			}
		}
		if (this != null && gameObject != null) {
			ToDestroy ();
		}
	}
	private LoadPrefabs executeInclude (UriElement element, GameObject result, LoadPrefabs _include) {
		var includeObject = new GameObject (":include");
		includeObject.transform.parent = result.transform;
		var a = includeObject.AddComponent<LoadPrefabs> ();
		a.childnode = _include.childnode;
		a.parent = _include;
		a.include_parameter = element.include_parameter;
		a.customlimiter = customlimiter;
		a.location_component = location_component;
		a.custom_configure = custom_configure;
		return a.Execute () as LoadPrefabs;
	}
	private LoadPrefabs executeChildcontent (UriElement element, GameObject result, XmlElement childcontent) {
		var childObject = new GameObject (":child");
		childObject.transform.parent = result.transform;
		var a = childObject.AddComponent<LoadPrefabs> ();
		a.childnode = childcontent;
		a.parent = this;
		a.include_parameter = element.include_parameter;
		a.customlimiter = customlimiter;
		a.location_component = location_component;
		a.custom_configure = custom_configure;
		return a.Execute () as LoadPrefabs;
	}
	public static bool isInstiate(UriElement element) {
		return element.instantiate != "false";
	}
	public static bool isSequence(UriElement element) {
		return element.seq != null;
	}
	private IEnumerator startQue_LoadPrefabRoot () {

		while (! isProgressFinish) {
			yield return true;
		}

		callback ();

		if (this != null && gameObject != null) {
			ToDestroy ();
		}
	}
	void OnDestroy () {
		processed = true;
		if (location_component != null) {
			location_component.RemoveProgressList (this.gameObject);
		}
	}
	void OnDisable () {
		// Disabling also unregisters from the location's progress list, so a disabled loader never
		// blocks progress.
		OnDestroy ();
	}

	ILoadPrefabsDecorator getLPDecorate (string current_decorat_name) {
		// The element's decorator comes first, then this loader's decorator, then VALVORIADefault.
		var valvoria = MyRefretion.createInstance<ILoadPrefabsDecorator> (
			  current_decorat_name == null
				? decorator == null
					? typeof(VALVORIADefault).ToString ()
					: decorator
				: current_decorat_name
		);
		return valvoria;
	}
	ILoadPrefabsDecorator nowexecuteVALVORIA (ILoadPrefabsDecorator valvoria, object item) {
		if (LoadResult.ContainsKey(item)) {
			return valvoria.Execute (LoadResult [item].gameObject);
		}
		return null;
	}
	public static void CustomLoadPrefab(Transform parent, UriElement item) {
		var loadingObject = new GameObject (string.Format (":loader.CustomLoadPrefab@{0}", item.decorat));
		loadingObject.transform.parent = parent;
		var uriElements = new UriElements ();
		uriElements.values.Add (item);
		LoadPrefabs loader = loadingObject.AddComponent<LoadPrefabs> ();
		loader.elements = uriElements;
		loader.Execute ();
	}
}
