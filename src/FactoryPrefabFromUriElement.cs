/*
 * Builds the GameObject for one UriElement as a coroutine and reports it through result, whose
 * loaded flag is set at the end. Depending on the element, it finds an object by name under the
 * handle's parent, loads from an asset bundle, loads from Resources, asks ISequenceHundle for a
 * character, plays or stops audio, or creates an empty object with auto components. A static
 * limiter list shared by all instances caps concurrent loads at twenty: each load waits for room,
 * joins the list and leaves it when done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;



public class FactoryPrefabResult
{
	public GameObject gameObject = null;
	public bool loaded = false;
}

public class FactoryPrefabFromUriElement : FactoryPrefab
{
	public FactoryPrefabResult result = new FactoryPrefabResult ();

	public IEnumerator LoadFromUriElement(UriElement element , LoadPrefabs hundle){
		
		// The element takes the handle's bundle only if it names none; isResources then clears the
		// bundle so that a Resources load is used.
		element.assetbundle = element.assetbundle == null ?  hundle.assetbundle : element.assetbundle;

		if (element.isResources) {
			element.assetbundle = null;
		}

		// Checks every 0.02 seconds until fewer than 20 loads are registered in the limiter.
		while (!isReady) {
			yield return new WaitForSeconds (LOADER_INTERVL_TIME);
		}
		staticLoadLimiter.Add (result);
		if(element.find != null){
			// find is resolved under the handle's parent; a miss leaves gameObject null and only
			// logs a warning.
			Transform t = hundle.transform.parent.Find(element.find);
			if(t){
				result.gameObject = t.gameObject;
			}else{
				Debug.LogWarning("<color=#ff0000>***** Missing at Find *****</color>\nto {0}\nfrom {1}\n\n {2}", 
				                 element.find,hundle.transform.parent, LoadUri.getUriName(hundle.transform)
				                 );
			}
		}else if(element.resource != null && element.assetbundle != null){

			string ab = element.assetbundle;
			FactoryAssetFromAssetBundle<GameObject> loader = new FactoryAssetFromAssetBundle<GameObject>();
			// A preload element passes a null resource, which makes loadAsync stop once the bundle
			// is ready and leaves gameObject null.
			hundle.StartCoroutine(loader.loadAsync(ab , LoadPrefabs.isAssetBundlePreload(element) ? null : element.resource, LoadPrefabs.isInstiate(element) ,!element.HiddenAssetBundleProgress));
			for(var loop = new TryLoop(0).setMethod(()=>{
				return !loader.isLoaded;
			});loop.Next();){
				yield return true;
			}
			result.gameObject = loader.LoadAsyncResult ;
			
			
		}else if(element.resource != null){
			result.gameObject = LoadPrefabs.isInstiate(element) ? FactoryPrefab.Create(hundle.basedirectory + element.resource) : FactoryPrefab.Load<GameObject>(hundle.basedirectory + element.resource);
		}else if(LoadPrefabs.isSequence(element)){
			result.gameObject = ISequenceHundle.getCharacter(element);
		}else if( isAudioManager(element) ){
			playAudio(element);
			stopAudio(element);
			// Audio elements produce no object and are marked for Destroy.
			element.Destroy = true;
		}else{
			result.gameObject = new GameObject ("_created");
			LoaderAttatch.CreateAutoComponentObject(result.gameObject, false);
		}

		staticLoadLimiter.Remove (result);
		result.loaded = true;
	}

	bool isAudioManager(UriElement element){
		return !string.IsNullOrEmpty(element.ReqBGM) ||
			!string.IsNullOrEmpty(element.ReqSE) ||
				!string.IsNullOrEmpty(element.ReqVoice) ||
				!string.IsNullOrEmpty(element.ReqSELoop)||
				!string.IsNullOrEmpty(element.StopAudio);
	}

	void playAudio(UriElement element){
		if (AudioManager2.Instance == null) {
			return;
		}
		// Only the first non-null request is played, checked in the order BGM, SE, SE loop, voice;
		// an empty bundle name is passed on as null.
		if (element.ReqBGM != null) {
            AudioManager2.Instance.StopAndPlayBGM(element.ReqBGM, element.ReqBGM_isLoop, 60.0f, string.IsNullOrEmpty(element.ReqBGM_Intro) ? null : element.ReqBGM_Intro, string.IsNullOrEmpty(element.assetbundle) ? null : element.assetbundle);
		} else if (element.ReqSE != null) {
            AudioManager2.Instance.ReqSE(element.ReqSE, string.IsNullOrEmpty(element.assetbundle) ? null : element.assetbundle);
		} else if (element.ReqSELoop != null) {
            AudioManager2.Instance.ReqSELoop(element.ReqSELoop, string.IsNullOrEmpty(element.assetbundle) ? null : element.assetbundle);
		} else if (element.ReqVoice != null) {
            AudioManager2.Instance.ReqVoice(element.ReqVoice, string.IsNullOrEmpty(element.assetbundle) ? null : element.assetbundle, null);
		}
	}

	void stopAudio(UriElement element){
        if (AudioManager2.Instance == null)
        {
            return;
        }

        if (element.StopAudio != null)
        {
            // Any other value stops nothing.
            switch (element.StopAudio)
            {
                case "BGM":
                    AudioManager2.Instance.StopBGM(0);
                    break;
                case "SE":
                    AudioManager2.Instance.StopSE();
                    break;
                case "SELoop":
                    AudioManager2.Instance.StopSELoop();
                    break;
            }
        }
	}

	private static readonly float LOADER_INTERVL_TIME = 0.02f;
	private static readonly int LOADER_MAXHUNDLE_COUNT = 20;

	/// <summary>
	/// Shared by every instance; ClearLoadLimiter empties it, freeing slots that would otherwise
	/// stay taken until their loads remove themselves.
	/// </summary>
	static List<object> staticLoadLimiter = new List<object>();
	static public void ClearLoadLimiter(){
		staticLoadLimiter.Clear ();
	}
	public static bool isReady{ get {
			return LOADER_MAXHUNDLE_COUNT > staticLoadLimiter.Count;
		}
	}


}
