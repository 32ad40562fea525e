using System;
using UnityEngine;

/// <summary>
/// The component of the first scene: it keeps the inspector settings, makes the persistent
/// objects and opens the background frame, whose load enters LLState_BootFrame.
/// </summary>
public class OnBoot : MonoBehaviour
{
	public static OnBoot instance;

	public UrlTarget urltarget;
	public LoaderSetting loadersetting;
	public DevelopPlayerSettings developPlayerSettings;
	public GameObject ApplicationAwakePrefab;
	public GameObject ApplicationThreadObject;

	bool initialized;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (urltarget == null) { urltarget = GetComponent<UrlTarget>(); }
		if (loadersetting == null) { loadersetting = GetComponent<LoaderSetting>(); }
		if (developPlayerSettings == null) { developPlayerSettings = GetComponent<DevelopPlayerSettings>(); }
		if (!initialized) {
			initialized = true;
			if (urltarget) { urltarget.Init(); }
			if (loadersetting) { loadersetting.Init(); }
			if (developPlayerSettings) { developPlayerSettings.Init(); }
		}
		Boot();
	}

	void Boot()
	{
		Debug.Log("OnBoot.Boot @ {0}", urltarget ? urltarget.ApiTargetName : null);
		if (ApplicationAwakePrefab == null) {
			ApplicationAwakePrefab = new GameObject("ApplicationAwakePrefab");
			DontDestroyOnLoad(ApplicationAwakePrefab);
		}
		if (ApplicationThreadObject == null) {
			ApplicationThreadObject = new GameObject("ApplicationThreadObject");
			DontDestroyOnLoad(ApplicationThreadObject);
		}
		if (GetComponent<MasterInputManager>() == null) {
			gameObject.AddComponent<MasterInputManager>();
		}
		LocationEntityBase<BackGroundFrame>.LoadLocation(null);
	}

	public void DeleteAwakePrefab()
	{
		if (ApplicationAwakePrefab) {
			Destroy(ApplicationAwakePrefab);
			ApplicationAwakePrefab = null;
		}
	}

	public void Reboot()
	{
		Reboot(null);
	}

	/// <summary>
	/// wrap gets the reboot itself as its argument and runs it when ready; null reboots at once.
	/// </summary>
	public void Reboot(Action<Action> wrap)
	{
		Action exec = () => {
			Debug.Log("OnBoot.Reboot");
			UtilityAssetBundleLoading.isCleanCache = false;
			BackGroundFrame.isChangeLocation = false;
			LLState_BootFrame.ExecBootInitial();
			LLState_BootFrame.ClearBootLoacation();
			var roots = new System.Collections.Generic.List<GameObject>();
			foreach (var root in FindObjectsOfType<GameObject>()) {
				if (root && root.transform.parent == null && root != gameObject && root != ApplicationThreadObject) {
					// Inactive first, so their coroutines (a state change under way) stop now.
					root.SetActive(false);
					Destroy(root);
					roots.Add(root);
				}
			}
			LocationEntityBase<BackGroundFrame>.ClearLocation();
			LoaderAttatch.Reset();
			ApplicationAwakePrefab = null;
			StartCoroutine(rebootAfterDestroy(roots));
		};
		if (wrap != null) {
			wrap(exec);
		} else {
			exec();
		}
	}

	/// <summary>Boots once the old roots are gone: their OnDestroy clear the locations' statics (BackGroundFrame's, every instance).</summary>
	System.Collections.IEnumerator rebootAfterDestroy(System.Collections.Generic.List<GameObject> roots)
	{
		while (roots.Exists(r => r)) {
			yield return null;
		}
		Boot();
		if (LoaderSetting.SkipBootFrame) {
			// Asked to skip the boot frame: once it holds its skip loading, the login starts as a touch would.
			while (!LoadBase._isLoading.ContainsKey(LLState_BootFrame.skiphundler)) {
				yield return null;
			}
			LoaderSetting.SkipBootFrame = false;
			APEvent_BootFrame.Event_The_Touch_Screen_Static();
		}
	}
}
