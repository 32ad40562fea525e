/*
 * Loads the BGM, SE and voice clips of three asset bundles into static per-category caches, then
 * plays clips by name or steps through each cached list. Initialize resets the shared state and,
 * once the download layer reports ready, starts one loading coroutine per category. Play handlers
 * do nothing until their category is marked loaded. Event_Next and Event_Prev choose the list from
 * the parent object's name and pass the chosen clip name to a play handler.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class APEvent_SoundPlayer : AttachPrefabEvent_Base
{
	/// <summary>
	/// Positions in the cached lists, shared by every instance. The value -1 means nothing has been
	/// chosen yet, so the first Event_Next lands on 0.
	/// </summary>
	static int current_bgm;
	static int current_se;
	static int current_voice;

	enum category {
		bgm,
		se,
		voice,
	}

	static Dictionary<category, List<AudioClip>> assets = new Dictionary< category, List< AudioClip > >();
	/// <summary>
	/// Categories whose bundle has finished loading. The handlers only test membership, so a
	/// repeated entry does no harm.
	/// </summary>
	static List<category> isLoaded = new List<category>();

	// Use this for initialization
	void Initialize()
	{
		current_bgm = -1;
		current_se = -1;
		current_voice = -1;

		isLoaded.Clear();
		assets.Clear();

		prevScene = new LLState_BootFrame(true);


		System.Action callback = delegate() {
			StartCoroutine(getClipFromAssetBundle(category.bgm, LoaderSetting.sound_asset_bgm));
			StartCoroutine(getClipFromAssetBundle(category.se, LoaderSetting.sound_asset_se));
			StartCoroutine(getClipFromAssetBundle(category.voice, LoaderSetting.sound_asset_voice));
		};

		// The three loads start only once the download layer calls back as ready.
		IAssetBundleDL<AssetBundleLoading>.Ready(delegate () {
			callback();

			Debug.Log(".finish");
		}, null);
	}

	IEnumerator getClipFromAssetBundle(category categ, string bundle_name) {

		//load asset & cache.
		AssetBundleDLFromXML.LoadFromKeys(new string[] { bundle_name }, () => { }, true, true);
		var f = new TryLoop();
		// Polls until the bundle table can be looked up, yielding one frame for each Next that
		// returns true.
		var loop = f.setMethod(() => AssetBundleDLFromXML.instance.table(bundle_name) == null);
		while(loop.Next()) yield return true;

		Debug.Log("loaded @{0}", bundle_name);

		// The category is marked loaded and its list is filled with no yield in between, so a
		// handler that finds the category in isLoaded also finds its list. Only objects whose
		// exact type is AudioClip are kept.
		isLoaded.Add(categ);
		assets[categ] = AssetBundleDLFromXML.instance.table(bundle_name)
				.LoadAll()
				.Where(c=>c.GetType() == typeof(AudioClip))
				.Select(c=>c as AudioClip).ToList();
	}

	public static ILocationLoaderOnState prevScene { get; set; }
	void Event_Select_PrevScene()
	{
		BackGroundFrame.next_state = prevScene;
	}

	/// <summary>
	/// Both lookups search the parent's children, so the label and the APEvent_SoundPlayer called
	/// by Event_Next and Event_Prev can belong to a sibling rather than this component.
	/// </summary>
	UILabel ClipName {
		get {
			return this.transform.parent.GetComponentInChildren< UILabel >();
		}
	}

	APEvent_SoundPlayer APEvent {
		get {
			return this.transform.parent.GetComponentInChildren< APEvent_SoundPlayer >();
		}
	}

	string AssetBundleName {
		get {
			// Expects a child named AssetBundle that holds a UIInput.
			return this.transform.parent.Find("AssetBundle").GetComponentInChildren<UIInput>().value.Trim();
		}
	}

	string BGMIntroName {
		get {
			var a = this.transform.parent.Find("BGMIntro").GetComponentInChildren<UIInput>().value.Trim();
			// An empty field becomes null, so ReqBGM receives no intro name.
			return string.IsNullOrEmpty(a) ? null : a;
		}
	}

	void Event_Load_FromInput_BGM(string namestring = null)
	{
		Debug.Log("read asset @{0}", namestring);
		if(!isLoaded.Contains(category.bgm)) {
			Debug.LogWarning("not ready asset");
			return;
		}

		ClipName.text = namestring;
		Debug.Log("ClipName.text:{0}/BGMIntroName:{1}, null?{2}", this.ClipName.text, this.BGMIntroName, this.BGMIntroName == null);
		AudioManager2.Instance.ReqBGM(ClipName.text, true, BGMIntroName, AssetBundleName);
	}
	
	void Event_Load_FromInput_SE(string namestring = null)
	{
		Debug.Log("read asset @{0}", namestring);
		if(!isLoaded.Contains(category.se)) {
			Debug.LogWarning("not ready asset");
			return;
		}

		ClipName.text = namestring;
		AudioManager2.Instance.ReqSE(ClipName.text, AssetBundleName);
	}
	
	void Event_Load_FromInput_VOICE(string namestring = null)
	{
		Debug.Log("read asset @{0}", namestring);
		if(!isLoaded.Contains(category.voice)) {
			Debug.LogWarning("not ready asset");
			return;
		}

		ClipName.text = namestring;
		AudioManager2.Instance.ReqVoice(ClipName.text, AssetBundleName, null);
	}

	void Event_Load_FromInput_LoadAssetbundle()
	{
		StartCoroutine(getClipFromAssetBundle(category.voice, ClipName.text));
	}

	void Event_Next() {

		List<AudioClip> obj;

		// Only parents named BGM, SE or VOICE act. The list lookup needs that category loaded,
		// because the dictionary indexer throws for a missing key.
		switch (this.transform.parent.name) {
		case "BGM":
			obj = assets [category.bgm];
			// The index moves before the range check. With three clips, -1 steps to 0 and plays
			// the first clip. From 2 it steps to 3, fails InnerRange, nothing plays, and the index
			// stays at 3.
			current_bgm = current_bgm + 1;
			if (!InnerRange (current_bgm, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_BGM (obj [current_bgm].name);
			break;
		case "SE":
			obj = assets [category.se];
			current_se = current_se + 1;
			if (!InnerRange (current_se, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_SE (obj [current_se].name);
			break;
		case "VOICE":
			obj = assets [category.voice];
			current_voice = current_voice + 1;
			if (!InnerRange (current_voice, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_VOICE (obj [current_voice].name);
			break;
		}
	}
	void Event_Prev() {

		List<AudioClip> obj;

		switch (this.transform.parent.name) {
		case "BGM":
			obj = assets [category.bgm];
			current_bgm = current_bgm - 1;
			if (!InnerRange (current_bgm, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_BGM (obj [current_bgm].name);
			break;
		case "SE":
			obj = assets [category.se];
			current_se = current_se - 1;
			if (!InnerRange (current_se, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_SE (obj [current_se].name);
			break;
		case "VOICE":
			obj = assets [category.voice];
			current_voice = current_voice - 1;
			if (!InnerRange (current_voice, obj.Count)) {
				return;
			}
			APEvent.Event_Load_FromInput_VOICE (obj [current_voice].name);
			break;
		}
	}

	/// <summary>
	/// True only for 0 &lt;= current &lt; count; with count 0, no index passes.
	/// </summary>
	bool InnerRange(int current, int count) {
		Debug.Log("event: {0}, {1}", current, current >= 0 && count > current);
		return current >= 0 && count > current;
	}
}
