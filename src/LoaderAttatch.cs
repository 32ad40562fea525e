using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class LoaderAttatch
{
	public static readonly string CONFIG_PATH = "Configure";
	static GameObject config_root=null;
	static Dictionary<string, ILoadXmlUser> stack_configs=new Dictionary<string, ILoadXmlUser>();
	public static void AutoComponent(GameObject go, GameObject target = null)
	{
		if (LoaderSetting.AttatchActionsUse) {
			LoaderSetting.AttatchActions.All (setting => {
				var tr = go.GetComponentsInChildren<Transform> ().FirstOrDefault (t => t.name == setting.Key);
				if (tr == null) {
					return true;
				}
				Component c = tr.gameObject.AddComponent (setting.Value);
				if (typeof(LoadPrefabs) == c.GetType ()) {
					(c as LoadPrefabs).location_component = LoadUri.getLocation (go);
				}
				return true;
			});
		} else if (target != null) {
			var c= target.transform.gameObject.AddComponent<LoadPrefabs> ();
			c.location_component = LoadUri.getLocation (go);
			c.Execute ();

		} else {
			var ts = go.GetComponentsInChildren<Transform> (); 
			var r=ts.FirstOrDefault (t => t.name == LoaderSetting.prefab);
			if (r != null) {
				var c = r.gameObject.AddComponent<LoadPrefabs> ();
				c.location_component = LoadUri.getLocation (go);
				c.Execute ();
			}
		}
	}
	public static UriListInclude CreateAutoComponentObjectFromIndex(GameObject target , string xmlname , string index){
			UriListInclude u = new UriListInclude ();
			return u.LoadConfigure (target, xmlname, index);

	}
	public static LoadPrefabs CreateAutoComponentObjectFromIndex(GameObject target , string index){
		Debug.Log ("<color=#ffffff>CreateAutoComponentObjectFromIndex : {0}, {1}</color>",target, index);
		var obj = CreateAutoComponentObject (target,false);
		var com = obj.AddComponent<LoadPrefabs> ();
		return com.setChildnodeFromIndex (index).Execute () as  LoadPrefabs;

	}

	public static GameObject CreateAutoComponentObject (GameObject obj){
		return CreateAutoComponentObject (obj, true);
	}
	public static GameObject CreateAutoComponentObject(GameObject obj , bool EnableAutocomponent){
		GameObject target = null;
		if (obj != null) {
			target = new GameObject (LoaderSetting.prefab);
			target.transform.parent = obj.transform;
			if (EnableAutocomponent)
				AutoComponent (obj, target);
		}
		return target;
	}

	public static void Reset(){
		foreach (var x in stack_configs) {
			if( x.Value!=null)
				GameObject.Destroy (x.Value.gameObject);
		}
		stack_configs.Clear ();
		GameObject.Destroy (config_root);
	}
	static string private_configname(string name){
		return  CONFIG_PATH + "_" + name;
	}
	public static GameObject getConfigRootObject(){
		var path=private_configname( CONFIG_PATH);
		if (config_root == null) {
			config_root = new GameObject (CONFIG_PATH);
			GameObject.DontDestroyOnLoad (config_root);
		}
		return config_root;
	}
	public static int checkConfigReady (ILocationEntity hundle){
		var result =0;
		var container = hundle;

		if(container==null || container.gameObject==null ){
			result =1 ;
		}else if(
			stack_configs.Where (c=> 
				(
					(string.IsNullOrEmpty(container.MessageFilename()) == false && c.Key == private_configname (container.MessageFilename()) )    ||
					c.Key == private_configname ( container.gameObject.name )
				)  && c.Value.isLoaded () == false).Count () ==0
		){
			result =2;
		}
		return result ;
	}
	public static bool checkConfigReady(string name=null){
		bool result = false;
		var loader =getLoader (name);
		if (loader!=null && loader.isLoaded () == true) {
			result = true;
		}
		return result;
	} 

	public static ILoadXmlUser setConfig<T>(string n) where T:ILoadXmlUser{
		var path = private_configname (n);
		var loader= getLoader (path);
		if (loader == null)
			stack_configs [path] = FactoryPrefab.Initialize( new GameObject (path) , getConfigRootObject()) .AddComponent<T>() as ILoadXmlUser;

		return stack_configs [path];
	}
	public static XmlDocument getConfigData(string setting_name){
		var loader =getLoader (setting_name);
		return  ( loader == null || loader .data == null ? new XmlDocument(): loader .data );
	}
	static ILoadXmlUser getLoader(string setting_name){
		var path = private_configname (setting_name);
		return (stack_configs.ContainsKey (path) == false ? null : stack_configs [path]);
	}
	public static void RemoveConfig(string setting_name){
		var path = private_configname (setting_name);
		if (stack_configs.ContainsKey (path)) {
			GameObject.Destroy (stack_configs [path].gameObject);
			stack_configs.Remove (path);
		}
	}
	public static ILocationEntity LoadConfigure<T> (ILocationEntity containar,Action callback) where T:ILoadXmlUser{
		if ((containar == null || containar.gameObject ==null)) {
			Debug.LogWarning ("empty containar");
			callback ();
			return containar;
		}
		if (string.IsNullOrEmpty (containar.AutoComponentName())) {
			callback ();
			return containar;
		}
		var hundlername = containar.gameObject.name;
		var old = getLoader (hundlername);
		if (old != null) {
			GameObject.Destroy (old);
		}

		var name =containar.AutoComponentName();
		var setting = setConfig<T> (hundlername).setAction (containar.OnLoadedConfig, containar.OnMissingConfig);

		var loader=setting.Load (name);
		containar.StartCoroutine (checkCoroutine( () =>loader.isLoaded() , callback));
		return containar;
	}
	public static IEnumerator checkCoroutine(Func<bool> isFinish, Action callback){
		while (isFinish () == false) {
			yield return true;
		}
		callback ();

	}

}




public class PrefabCollection : MonoBehaviour
{
	static PrefabCollection instance = null;
	#region serialized
	[SerializeField]private List<PrefabData> prefabs = new List<PrefabData>();
	[SerializeField]private List<PrefabData> lockedprefabs = new List<PrefabData>();
	[SerializeField]private List<PrefabData> reserves = new List<PrefabData>();
	#endregion

	public static bool isInstance{
		get{ return instance!=null; }
	}
	public static PrefabCollection getInstance(){
		if (instance == null && ABundleHundler.caching_root != null) {
			instance = ABundleHundler.caching_root.AddComponent<PrefabCollection> ();
		}
		return instance;
	}
	void Awake(){
		Clear ( true);
	}
	void OnDestroy(){
		instance = null;
	}
	[ContextMenu("AllClear")]public void AllClear(){
		Clear (true);
	}	
	[ContextMenu("Clear")]public void Clear(bool allclear=false){
		Debug.Log (".................PrefabCollection.prefabs.Clear");
		prefabs.Clear ();
		reserves.Clear ();
		if (allclear) {
			Debug.Log (".................PrefabCollection.lockedprefabs.Clear");
			lockedprefabs.Clear ();
		}
	}
	public bool isReserve(string bundle , string resource){
		foreach (var X in reserves) {
			if (X.bundle == bundle && X.resource == resource)
				return true;
		}
		return false;
	}
	public void AddReserve(string bundle , string resource){
		reserves.Add (new PrefabData () { bundle = bundle, resource = resource });
	}

	public static bool isCollection(string bundle , string resource){
		return instance != null && getInstance ().ContaintsKey (bundle, resource);
}
	public bool ContaintsKey(string bundle , string resource){
		foreach (var X in prefabs) {
			if (X.bundle == bundle && X.resource == resource)
				return true;
		}
		return false;
	}
	public PrefabData GetPrefab( string matchkey)
	{
		foreach (var X in lockedprefabs) {
			if (X.matchkey == matchkey) {

				return X;
			}
		}
		return null;
	}
	public PrefabData GetPrefab( string bundle , string resource){
		foreach (var X in prefabs) {
			if (X.bundle == bundle && X.resource == resource){

				return X;
			}
		}
		return null;
	}

	/// <summary> コレクション対象かどうかを解析
	/// </summary>
	/// <returns><c>true</c>, if collectable was ised, <c>false</c> otherwise.</returns>
	/// <param name="bundle">Bundle.</param>
	/// <param name="resource">Resource.</param>
	/// <param name="asset">Asset.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static bool isCollectable<T>(string bundle, string resource, T asset = default(T)){
		Func<bool>  isCollectFunc= () => AssetBundleDLFromXML.instance != null && AssetBundleDLFromXML.instance.ifOnetimeToUnload == false && AssetBundleDLFromXML.instance.hundle (bundle).onetime == true ;
		bool result = typeof(T) == typeof(GameObject) && isCollectFunc();
		return result;
	}
	public void AddPrefabCollection<T>(string bundle, string resource, T asset){
		
		if (isCollectable (bundle,resource,asset) ) {
			Debug.Log ("* collection : {0}, {1}",bundle,resource);
			prefabs.Add(new PrefabData(){bundle=bundle , resource=resource , prefab =asset as GameObject});
		}
	}
	public void AddLockedPrefabCollection<T>(string bundle, string resource, T asset ,string matchkey){
		Func<bool>  isCollectFunc= () => AssetBundleDLFromXML.instance != null  ;

		if (typeof(T) == typeof(GameObject) && isCollectFunc()) {
			Debug.Log ("* collection : {0}, {1}",bundle,resource);
			Remove_lockedprefabs (matchkey);

			lockedprefabs.Add (new PrefabData () {
				bundle = bundle,
				resource = resource,
				prefab = asset as GameObject ,
				matchkey =matchkey
			});
		}
	}
	public void Remove_lockedprefabs(string matchkey){
		for (int i = 0; i < lockedprefabs.Count; i++) {
			var X=lockedprefabs.ElementAt(i);
			if (X.isMatch (matchkey)) {
				lockedprefabs.RemoveAt (i);
				break;
			}
		}
	}
	public void Remove_prefabs(string bundle , string resource){
		for (int i = 0; i < prefabs.Count; i++) {
			var X=prefabs.ElementAt(i);
			if (X.isMatch (bundle , resource)) {
				prefabs.RemoveAt (i);
				break;
			}
		}
	}
}
[Serializable]
public class PrefabData{
	public string bundle;
	public string resource;
	public string matchkey;
	public GameObject prefab;
	public bool isMatch(string k){
		return string.IsNullOrEmpty (matchkey) == false && matchkey == k;
	}
	public bool isMatch(string b, string r){
		return string.Format ("{0}@{1}", bundle, resource) == string.Format ("{0}@{1}", b, r);
	}
}
