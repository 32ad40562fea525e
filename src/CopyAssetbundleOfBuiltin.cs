using UnityEngine;
using System.Collections;


using System;
using System.Xml.Serialization;
using AssetBundles;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif
public class CopyAssetBundleOfBuiltin : MonoBehaviour {
	// 暗号化を行うかどうか。

    public bool isEncrypt = false;
	public static CopyAssetBundleOfBuiltin instance;
	
	public void Exeute(Action exec){
        IAssetBundleDL<AssetBundleLoading>.Ready(()=>{StartCoroutine(ActionCoroutine(exec));});
	}
	public IEnumerator ActionCoroutine (Action exec) {
		Debug.Log ("start ActionCoroutine...");
		LoadBase.isLoading (true, "CopyAssetBundleOfBuiltin");

		// ビルトインアセットバンドルを初期化してキャッシュを削除する
		AssetBundleDLFromXML.UnloadAll(false, true);
		AssetBundleCacheIO.ClearBuiltin ();
		
		
		foreach (var o in AssetBundleDLFromXML.getAssetBuiltin()) {
			foreach(var platform in System.Enum.GetNames(typeof(LoaderSetting_Method.Platforms))){
				LoaderSetting.instance.current_platform = (LoaderSetting_Method.Platforms)System.Enum.Parse(typeof(LoaderSetting_Method.Platforms), platform);
				switch(LoaderSetting.instance.current_platform.ToString()){
				case "iPhone":
					o.crc = o.CRC_iPhone;
					break;
				case "Android":
					o.crc = o.CRC_Android;
					break;
				default:
					o.crc = o.CRC_WebPlayer;
					break;
				}
				var e = gameObject.AddComponent (o.loader);
				var loader = e as LoadAssetBundles_Containts;
				loader.assetbundle = o;
				loader.path = loader.getOriginFilePath (o.name);
			
				Debug.LogWarning ("<color=#fff000>0. access : {0}/ {1} / {2} / {3} / {4}</color>", o.name, LoaderSetting_Method.getPlatformName (), o.url, o.version, o.crc);
			
				var wwwFactory = new WWWFactory(loader);
				StartCoroutine(wwwFactory.EditorConnect_AssetBundleVerify());
				Debug.LogWarning("<color=#fff000> 1. ready :{0}</color>",o.name);
				while(wwwFactory.wwwResponse == null){
					yield return true;
				}
				Debug.LogWarning("<color=#fff000>  2. access :{0}\n {1}</color>",o.name,wwwFactory.wwwResponse.url);
				while (!(wwwFactory.wwwResponse.isDone || !string.IsNullOrEmpty (wwwFactory.wwwResponse.error)) == true) {
					yield return true;
				}
				if (!string.IsNullOrEmpty (wwwFactory.wwwResponse.error)) {
					Debug.LogError ("   999. verify.error :{0}\n {1}", o.name, wwwFactory.wwwResponse.error);
					LoaderSetting.instance.current_platform = LoaderSetting_Method.Platforms.WebPlayer;
					LoadBase.isLoading (false, "CopyAssetBundleOfBuiltin");
					exec ();
					DestroyImmediate (this.gameObject);
					yield break;
				} else {
					Debug.LogWarning ("<color=#fff000>   3. verify.ok :{0}</color>", o.name);

                    if (wwwFactory.wwwResponse.assetBundle)wwwFactory.wwwResponse.assetBundle.Unload(false);
					StartCoroutine(wwwFactory.EditorConnect_ToCreateTutorialAssetBundle());
					while(wwwFactory.wwwResponse == null){
						yield return true;
					}
					while (!(wwwFactory.wwwResponse.isDone || !string.IsNullOrEmpty (wwwFactory.wwwResponse.error)) == true) {
						yield return true;
					}
					if (!string.IsNullOrEmpty (wwwFactory.wwwResponse.error)) {
						Debug.LogError ("   99. error :{0}\n {1}", o.name, wwwFactory.wwwResponse.error);
						LoaderSetting.instance.current_platform = LoaderSetting_Method.Platforms.WebPlayer;
						LoadBase.isLoading (false, "CopyAssetBundleOfBuiltin");
						exec ();
						DestroyImmediate (this.gameObject);
						yield break;
					} else {
						var path = AssetBundleCacheIO.StoreBuiltinFile (wwwFactory,wwwFactory.wwwResponse.bytes);
						yield return true;
						Debug.LogWarning ("<color=#fff000>    4. store.ok :{0}/ {1}</color>", o.name, path);
						
						wwwFactory.wwwResponse.Dispose ();
						wwwFactory.wwwResponse = null;
					}
				}
				yield return true;

			}
		}
		var go = new GameObject ("AssetBundleListSave");
		var xml = go.AddComponent<AssetBundleListSave> ().Set(0, LoaderSetting.assetbundle_content_builtinid, AssetBundleDLFromXML.getAssetBuiltin());
		xml.isEncrypt = isEncrypt;
		yield return true;
		LoaderSetting.instance.current_platform = LoaderSetting_Method.Platforms.WebPlayer;
		Debug.LogWarning ("<color=#fff000>**************************************\n5.finish. CopyAssetBundleOfHashName</color>");
		LoadBase.isLoading (false, "CopyAssetBundleOfBuiltin");
		exec ();
		DestroyImmediate (this.gameObject);
	}
	void Awake(){
		instance = this;
	}
	void OnDestroy(){
		instance = null;
	}
}
