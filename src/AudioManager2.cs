/*
 * Plays and stops game audio in five kinds: BGM intro, BGM, one-shot SE, looping SE and voice.
 * Awake builds a settings row per kind from the mDefine tables, adds a fixed pool of AudioSource
 * components per kind, applies saved volumes and adds an AudioListener. Req methods start a play
 * coroutine by the name stored in the kind's settings. That coroutine loads a clip asynchronously,
 * waits until the clip is ready, then plays it on a pooled source chosen in rotation or by
 * character. Update pushes baseVolume times user volume onto every source and registered NGUI
 * sound, but only when isChangeVolume has been raised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/**
 * @brief	オーディオマネージャー
*/
public class AudioManager2 : SystemBase<AudioManager2>
{
	//リソース
	//////////////////////////////////////////////////
	[System.Serializable]
	private class KindSettings
	{
		/// <summary>
		/// Kind this row describes; GetKindSetting finds rows by this value and takes the first
		/// match.
		/// </summary>
		public eKind mKind;
		/// <summary>
		/// Fixed per-kind level, multiplied by the user volume below, e.g. 0.8 × 0.5 gives a source
		/// volume of 0.4.
		/// </summary>
		public float baseVolume;
		public float volume;
		/// <summary>
		/// Default bundle for this kind, used by GetAssetBundleName when the request names no
		/// bundle.
		/// </summary>
		public string assetbundle;
		/// <summary>
		/// Size of this kind's AudioSource pool; also the modulus for rotating through it.
		/// </summary>
		public int audioNum;
		/// <summary>
		/// Name of the play coroutine method started by the Req methods; Stop cancels it by the
		/// same name.
		/// </summary>
		public string coroutineName;
	}
	public enum eKind
	{
		BGMIntro,
		BGM,
		SE,
		SELoop,
		Voice,
	}
	public enum eOptionKind
	{
		BGM,
		SE,
		Voice,
	}
	/// <summary>
	/// BGM sets both the intro and main BGM rows, and SE sets both one-shot and looping SE, so each
	/// option slider drives two kinds; raising isChangeVolume makes the next Update apply it.
	/// </summary>
	public void SetCustomVolume(eOptionKind kind, float volume)
	{
		switch (kind)
		{
		case eOptionKind.BGM:
			GetKindSetting(eKind.BGMIntro).volume = volume;
			GetKindSetting(eKind.BGM).volume = volume;
			break;
		case eOptionKind.SE:
			GetKindSetting(eKind.SE).volume = volume;
			GetKindSetting(eKind.SELoop).volume = volume;
			break;
		case eOptionKind.Voice:
			GetKindSetting(eKind.Voice).volume = volume;
			break;
		default:
			Debug.LogError("SetCustomVolume : kind not found {0}", kind);
			break;
		}
		isChangeVolume = true;
	}
	private KindSettings GetKindSetting(eKind kind)
	{
		// First throws if no row matches, so this needs Initialize to have run and added a row for
		// the kind.
		return mKindSettings.Where(c => c.mKind == kind).First(); 
	}
	/// <summary>
	/// Reads one representative row per option (intro for BGM, one-shot for SE), relying on
	/// SetCustomVolume keeping each pair equal.
	/// </summary>
	public float GetCustomVolume(eOptionKind kind)
	{
		switch (kind)
		{
		case eOptionKind.BGM:
			return GetKindSetting(eKind.BGMIntro).volume;
		case eOptionKind.SE:
			return GetKindSetting(eKind.SE).volume;
		case eOptionKind.Voice:
			return GetKindSetting(eKind.Voice).volume;
		default:
			Debug.LogError("SetCustomVolume : kind not found {0}", kind);
			return 0.0f;
		}
	}
	////////////////////////////////////////////////////////

	[System.Serializable]
	private class AudioList
	{
		public int mCurrentIdx = 0;
		public eKind mKind;
		public List<AudioObject> mAudioList = new List<AudioObject>();
	}
	[System.Serializable]
	private class NguiAudioList
	{
		public int mCurrentIdx = 0;
		public eKind mKind;
		public List<UIPlaySound> mAudioList = new List<UIPlaySound>();
	}
	[System.Serializable]
	private class AudioObject
	{
		/// <summary>
		/// While true, UpdateVolume leaves this source's volume alone so a fade-out in StopAudio is
		/// not overwritten.
		/// </summary>
		public bool mIsForceVolumeChange = false;
		public AudioSource mAudioSource;
		/// <summary>
		/// Character this source was last bound to; GetCharacterAudioObject reuses the source for
		/// the same character.
		/// </summary>
		public GameObject mCharacter;
	}
	public AudioListener audioListener;

	[SerializeField]
	public bool forceNoRequest;

	AudioManager_DefineSetting mDefine = new AudioManager_DefineSetting();
	[SerializeField]
	private List<KindSettings> mKindSettings = new List<KindSettings>();
	[SerializeField]
	private List<AudioList> mAudioSource = new List<AudioList>();
	[SerializeField]
	private List<NguiAudioList> mSoundNGUI = new List<NguiAudioList>();
	
	[SerializeField]
	public bool isChangeVolume = false;

	static readonly ulong CHANGE_SAMPLE = 0;

	private void Initialize()
	{
		foreach (eKind kind in Enum.GetValues(typeof(eKind)))
		{
			// Parsing the value's own name gives back the same value, so k equals kind.
			eKind k = (eKind)Enum.Parse(typeof(eKind), kind.ToString());
			// Each kind is looked up in all five mDefine tables, so every eKind value needs an
			// entry in each.
			mKindSettings.Add(
				new KindSettings { 
					mKind = k,
					assetbundle = mDefine.mBundleNameList[k],
					audioNum = mDefine.mAudioNumList[k],
					baseVolume = mDefine.mBaseVolumeList[k],
					volume = mDefine.mCustomVolumeList[k],
					coroutineName = mDefine.mCoroutineNameList[k],
				});
		}
	}

	private AudioList GetAudioList(eKind kind)
	{
		// Creates an empty list on the first request for a kind, so callers always get a list
		// back.
		if (mAudioSource.Where(c=>c.mKind == kind).Count() == 0)
		{
            mAudioSource.Add(new AudioList
                             {
				mKind = kind,
				mAudioList = new List<AudioObject>(),
			});
		}
		return mAudioSource.Where(c=>c.mKind == kind).First();
	}
    private AudioObject GetAudioObject(eKind kind, int num = 0)
    {
        return GetAudioList(kind).mAudioList[num];
    }
    private AudioObject GetNextAudioObject(eKind kind)
	{
		// Returns null only if the kind's list was never created; after Awake every kind has one.
		if (mAudioSource.Where(c=>c.mKind == kind).Count() <= 0)
		{
			Debug.LogError("{0} not found",kind);
			return null;
		}

		AudioList List = GetAudioList(kind);
		// Advances before reading, so with audioNum 3 and the index at 0 the calls return slots 1,
		// 2, 0, 1 and so on.
		List.mCurrentIdx = (List.mCurrentIdx + 1) % GetKindSetting(kind).audioNum;
		return List.mAudioList[List.mCurrentIdx];
	}
	private AudioObject GetCharacterAudioObject(GameObject chara, eKind kind)
	{
		if (mAudioSource.Where(c=>c.mKind == kind).Count() <= 0)
		{
			Debug.LogError("{0} not found",kind);
			return null;
		}
		
		//指定キャラのボイスがあったら差し替え
		if (GetAudioList(kind).mAudioList.Where(c=>chara != null && c.mCharacter != null && c.mCharacter.GetHashCode() == chara.GetHashCode()).Count() > 0)
		{
			return GetAudioList(kind).mAudioList.Where(c=>chara != null && c.mCharacter != null && c.mCharacter.GetHashCode() == chara.GetHashCode()).First();
		}
	
		//無かったら新規に作る 
		AudioObject obj = GetNextAudioObject(kind);
		obj.mCharacter = chara;
		return obj;
	}

	private void ResetAudioList(eKind kind)
	{
		GetAudioList(kind).mCurrentIdx = 0;
	}


	private void Awake()
	{
		// Must run first: the pool loop below reads audioNum through GetKindSetting, which needs
		// the rows built here.
		Initialize();
		
		foreach (eKind kind in Enum.GetValues(typeof(eKind)))
		{
			eKind k = (eKind)Enum.Parse(typeof(eKind), kind.ToString());

			//AudioSource生成 audionumで指定
			AudioList List = GetAudioList(k);
			for (int i = 0; i < GetKindSetting(k).audioNum; i++)
			{
				AudioSource audio = this.gameObject.AddComponent<AudioSource>();
				List.mAudioList.Add(new AudioObject { mAudioSource = audio });
			}
		}
		{
			// Saved option volumes, when present, override the default user volumes from mDefine.
			var save = LocationDefault<BackGroundFrame>.getSaveInstance();
            var colorData = save.Read<Savedata_OtherSettings>();
            if (colorData != null)
			{
				SetCustomVolume(eOptionKind.BGM, colorData.bgm_volume);
				SetCustomVolume(eOptionKind.SE, colorData.se_volume);
				SetCustomVolume(eOptionKind.Voice, colorData.voice_volume);
            }
            audioListener = this.gameObject.AddComponent<AudioListener>();
		}
	}
	private void Start()
	{
	}
	private void Update()
	{
		UpdateVolume();
	}

	/////////////////////////////////////////////////////////////
	//外部呼出し
	public void StopBGM(float fadetime = 0.0f)
	{
		Stop(eKind.BGMIntro, fadetime);
		Stop(eKind.BGM, fadetime);
	}
	public void StopSE()
	{
		Stop(eKind.SE, 0.0f);
	}
	public void StopSELoop()
	{
		Stop(eKind.SELoop, 0.0f);
	}
	public void StopVoice()
	{
		Stop(eKind.Voice, 0.0f);
	}
	/// <summary>
	/// Cancelling the kind's play coroutine keeps a pending load from starting playback after the
	/// stop; the fade-out itself runs as a new coroutine.
	/// </summary>
	public void Stop(eKind kind, float fadetime = 0.0f)
	{
		string name = mKindSettings.Where(c=>c.mKind == kind).First().coroutineName;
		StopCoroutine(name);
		// Clearing the pending SE names lets a name whose load was cancelled be requested again.
		if (kind == eKind.SE) mSeFirstLoadingList.Clear();
		StartCoroutine (StopAudio(kind, fadetime));
	}
	public void StopAll()
	{
		// Stops every running coroutine on this component, including pending plays and fades,
		// before each kind is faded out with no delay.
		StopAllCoroutines();
		foreach (eKind kind in Enum.GetValues(typeof(eKind)))
		{
			eKind k = (eKind)Enum.Parse(typeof(eKind), kind.ToString());
			Stop(k, 0f);
		}
	}
	IEnumerator lastFadeIn = null;
	/// <summary>
	/// Only one fade-in runs at a time; a new call stops the previous one before starting.
	/// </summary>
	public void FadeIn(eOptionKind kind, float fadetime = 1.0f, float tovolume = 1.0f)
	{
		if(lastFadeIn!=null){
			StopCoroutine(lastFadeIn);
		}
		lastFadeIn = _FadeIn(kind, fadetime, tovolume);
		StartCoroutine(lastFadeIn);
	}

	[System.Serializable]
	private class PlayParam
	{
		public string res_intro = null;
		public string res_name = null;
		public bool isLoop = false;
		public string assetbundle = null;
		public GameObject character = null;
	}

	/// <summary>
	/// fadetime here counts frames, not seconds, because both StopAudio and StopAndPlayCoroutine
	/// step once per frame.
	/// </summary>
	public void StopAndPlayBGM(string audioname, bool isLoop = true, float fadetime = 60.0f, string intro = null, string bundle = null) { 
		//現在のBGMをストップして、新規BGMをreqする
		StopCoroutine(GetKindSetting (eKind.BGM).coroutineName);
		StartCoroutine (StopAndPlayCoroutine(audioname, isLoop, fadetime, intro, bundle));
	}
	
	/// <summary>
	/// Stops both BGM kinds, waits out the fade, then requests the new track.
	/// </summary>
	private IEnumerator StopAndPlayCoroutine(string audioname, bool isLoop = true, float fadetime = 0.0f, string intro = null, string bundle = null)
	{
		Stop (eKind.BGMIntro, fadetime);
		Stop (eKind.BGM, fadetime);
		
		// Counts down one frame at a time; with fadetime 60 the loop yields 61 times, one frame
		// past the 60-frame fade in StopAudio.
		while (fadetime >= 0f) {
			yield return fadetime -= 1.0f;
		}
		
		ReqBGM (audioname, isLoop, intro, bundle);
		
		yield break;
	}
	
	/// <summary>
	/// Fades every pooled source of the kind that holds a clip, then stops and empties all of them.
	/// </summary>
	private IEnumerator StopAudio(eKind kind, float fadetime = 0.0f)
	{
		Dictionary<AudioObject, float> startVolumes = new Dictionary<AudioObject, float>(); 
		List<AudioObject> audios = new List<AudioObject>();
		for (int i = 0; i < GetKindSetting(kind).audioNum; i++) 
		{
			AudioObject audio = GetAudioObject(kind, i);
			float volume = audio.mAudioSource.volume;
			// Set on every source, even empty ones, so UpdateVolume cannot restore their volume
			// until the stop finishes.
			audio.mIsForceVolumeChange = true;
			if (audio.mAudioSource.clip != null)
			{
				audios.Add(audio);
				startVolumes.Add(audio, audio.mAudioSource.volume);
			}
		}

		int _timer = 0;
		if (fadetime == 0.0f)
		{
			foreach (AudioObject s in audios)
			{
				s.mAudioSource.volume = 0.0f;
			}
		}
		else
		{
			// Subtracts an equal share each frame; with fadetime 30 and a start volume of 0.6,
			// 0.02 is removed on each of 30 frames.
			while (fadetime > _timer++)
			{
				foreach (AudioObject s in audios)
				{
					s.mAudioSource.volume -= startVolumes[s] / fadetime;
				}
				yield return true;
			}
		}
		// Forces exactly zero after the fade so rounding cannot leave a faint residue.
		foreach (AudioObject s in audios)
		{
			s.mAudioSource.volume = 0.0f;
		}
		for (int i = 0; i < GetKindSetting(kind).audioNum; i++) 
		{
			AudioObject audio = GetAudioObject(kind, i);
			// Clearing the clip also makes these sources count as idle the next time StopAudio
			// runs.
			audio.mAudioSource.Stop();
			audio.mAudioSource.clip = null;
			// Hands volume control back to UpdateVolume once the source is silent.
			audio.mIsForceVolumeChange = false;
			ResetAudioList(kind);
		}
		
		yield break;
	}
	/// <summary>
	/// Ramps from the current user volume, not from zero, up to tovolume.
	/// </summary>
	private IEnumerator _FadeIn(eOptionKind kind, float fadetime, float tovolume)
	{
		if (fadetime == 0.0f) {
			SetCustomVolume(kind, tovolume);
		}
		else {
			float from = 0.0f;
			float vol = 0.0f;
			while (true) {
				from = GetCustomVolume(kind);
				// Step per frame is tovolume / (fadetime × targetFrameRate); for 1.0, 1 s and 60
				// fps that is 1/60, reaching full volume after 60 frames.
				vol = from + tovolume / (fadetime * Application.targetFrameRate);
				// Clamps so the last step lands on tovolume exactly and ends the loop.
				if (tovolume <= vol) {
					vol = tovolume;
				}
				SetCustomVolume(kind, vol);
				
				if (tovolume <= vol) {
					break;
				}
				yield return true;
			}
		}
		lastFadeIn = null;
	}
	
	public void ReqBGM(string name, bool isLoop, string intro = null, string bundle = null)
	{
		if (forceNoRequest) return;
		// With an intro, the intro coroutine plays it and schedules the main track; otherwise the
		// main BGM coroutine plays alone.
		if (intro != null) {
			string coroutineName = GetKindSetting(eKind.BGMIntro).coroutineName;
			PlayParam p = new PlayParam{res_intro = intro, res_name = name, isLoop = isLoop, assetbundle = bundle};
			// The string form of StartCoroutine finds a method on this component by name, so
			// coroutineName must match one of the play methods below.
			StartCoroutine(coroutineName, p);
		}
		else {
			string coroutineName = GetKindSetting(eKind.BGM).coroutineName;
			PlayParam p = new PlayParam{res_name = name, isLoop = isLoop, assetbundle = bundle};
			StartCoroutine(coroutineName, p);
		}
	}
	public void ReqSE(string name, string bundle = null)
	{
		if (forceNoRequest) return;
		string coroutineName = GetKindSetting(eKind.SE).coroutineName;

        PlayParam p = new PlayParam{res_name = name, assetbundle = bundle};
			StartCoroutine(coroutineName, p);
	}
	public void ReqSELoop(string name, string bundle = null)
	{
		if (forceNoRequest) return;
		string coroutineName = GetKindSetting(eKind.SELoop).coroutineName;
		
		PlayParam p = new PlayParam{res_name = name, assetbundle = bundle};
		StartCoroutine(coroutineName, p);
	}
	public void ReqVoice(VoiceSetting setting, string name, GameObject character = null)
	{
		// Reads the property named by name from the setting via reflection; its value, as a
		// string, is the clip name, and the bundle comes from the setting.
		System.Reflection.PropertyInfo info = MyRefretion.GetProperty<VoiceSetting>(setting, name);
		object value = info.GetValue(setting, null);
		if (value == null)
		{
			Debug.LogError("VoiceSetting : {0} is not property",name);
			return;
		}
		ReqVoice(value.ToString(), setting.assetbundle, character);
	}
	public void ReqVoice(string name, string bundle = null, GameObject character = null)
	{
		if (forceNoRequest) return;
		string coroutineName = GetKindSetting(eKind.Voice).coroutineName;
		
		PlayParam p = new PlayParam{res_name = name, assetbundle = bundle, character = character};
		StartCoroutine(coroutineName, p);
	}
	
	private IEnumerator PlayBGM(PlayParam param) 
	{
		isChangeVolume = true;

		eKind kind = eKind.BGM;

		var loader = new FactoryAssetFromAssetBundle<AudioClip>();
		// The load runs as a coroutine on another component, so stopping this coroutine does not
		// cancel the load itself.
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),
                param.res_name, 
                false, 
                true
            )
		);
		// Waits a frame at a time until loop.Next() returns false, its condition being that the
		// loader has not finished.
		var loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}
		AudioClip audioClip = loader.LoadAsyncResult;
		
		// A missing clip is logged through OnNull and nothing plays.
		if (! audioClip) {
			OnNull(param, kind);
			yield break;
		}
		
		// Polls once per frame until the clip is ready, then plays it on the next slot in
		// rotation.
		for (;;) {
			if (audioClip.isReadyToPlay) {
				AudioObject audio = GetNextAudioObject(kind);
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = param.isLoop;
				audio.mAudioSource.Play ();
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator PlayBGMIntro(PlayParam param) 
	{
		isChangeVolume = true;
		
		eKind kind_intro = eKind.BGMIntro;
		eKind kind = eKind.BGM;

		var loader = new FactoryAssetFromAssetBundle<AudioClip>();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_intro, kind_intro),
                param.res_intro, 
                false, 
                true
            )
		);
		var loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}

		// The intro is loaded first and checked; if it fails, the main track is never loaded.
		AudioClip audioClipIntro = loader.LoadAsyncResult as AudioClip;
		
		if (! audioClipIntro) {
			OnNull(param, kind_intro);
			yield break;
		}


		loader = new FactoryAssetFromAssetBundle<AudioClip>();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),
                param.res_name, 
                false, 
                true
            )
		);
		loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}

		AudioClip audioClip = loader.LoadAsyncResult as AudioClip;
		
		if (! audioClip) {
			OnNull(param, kind);
			yield break;
		}

		for (;;) {
			if (audioClipIntro.isReadyToPlay) {
				AudioObject audio_intro = GetNextAudioObject(kind_intro);
				audio_intro.mAudioSource.clip=audioClipIntro;
				// PlayOneShot plays the intro; clip is also set so its length can be read below.
				audio_intro.mAudioSource.PlayOneShot (audioClipIntro);
				
				AudioObject audio = GetNextAudioObject(kind);
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = param.isLoop;
				// Main track starts when the intro ends: a 4.5 s intro delays it by 4.5 s.
				audio.mAudioSource.PlayDelayed (audio_intro.mAudioSource.clip.length);
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Names of SE clips currently loading, so repeated requests for the same name during a load
	/// are dropped.
	/// </summary>
	List<string> mSeFirstLoadingList = new List<string>();

	private IEnumerator PlaySE(PlayParam param) 
	{
		isChangeVolume = true;
		
		eKind kind = eKind.SE;

		AudioList List = GetAudioList(kind);
		// If some pooled SE source still holds a clip with this name, it is replayed from the
		// start without loading again.
		foreach (AudioObject SE in List.mAudioList) 
		{
			if (SE.mAudioSource.clip == null) {
				continue;
			}
			if (param.res_name.Equals(SE.mAudioSource.clip.name)) {
					SE.mAudioSource.Play();
					yield break;
			}
		}

		//既に検索しているやつは止める
		if (mSeFirstLoadingList.Contains(param.res_name))
		{
			yield break;
		}
		mSeFirstLoadingList.Add(param.res_name);


		var loader = new FactoryAssetFromAssetBundle<AudioClip>();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),
                param.res_name, 
                false, 
                true
            )
		);
		var loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}
		AudioClip audioClip = loader.LoadAsyncResult as AudioClip;

		if (! audioClip) {
			OnNull(param, kind);
			yield break;
		}
		
		for (;;) {
			if (audioClip.isReadyToPlay) {
				// SE takes its slot through the character lookup, so a request passing a character
				// replaces that character's earlier SE.
				AudioObject audio = GetCharacterAudioObject(param.character, kind);
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = false;
				audio.mAudioSource.Play ();

				// Removed only after a successful play, allowing the next request for this name to
				// load again.
				mSeFirstLoadingList.Remove(param.res_name);

				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator PlaySELoop(PlayParam param) 
	{
		isChangeVolume = true;
		
		eKind kind = eKind.SELoop;

		var loader = new FactoryAssetFromAssetBundle<AudioClip>();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),
                param.res_name, 
                false, 
                true
            )
		);
		var loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}
		AudioClip audioClip = loader.LoadAsyncResult as AudioClip;

		if (! audioClip) {
			OnNull(param, kind);
			yield break;
		}
		for (;;) {
			if (audioClip.isReadyToPlay) {
				AudioObject audio = GetNextAudioObject(kind);
				audio.mAudioSource.clip = audioClip;
				// Looping SE always loops whatever the request passed.
				audio.mAudioSource.loop = true;
				audio.mAudioSource.Play ();
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator PlayVoice(PlayParam param) 
	{
		isChangeVolume = true;
		
		eKind kind = eKind.Voice;

		var loader = new FactoryAssetFromAssetBundle<AudioClip>();
		LocationEntityBase<BackGroundFrame>.getInstance ().StartCoroutine (
            loader.loadAsync(
                !String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),
                param.res_name, 
                false, 
                true
            )
		);
		var loop = (new TryLoop ()).setMethod (() => {
			return !loader.isLoaded;
		});
		while (loop.Next()) {
			yield return true;
		}
		AudioClip audioClip = loader.LoadAsyncResult as AudioClip;

		if (! audioClip) {
			OnNull(param, kind);
			yield break;
		}
		for (;;) {
			if (audioClip.isReadyToPlay) {
				// Voice reuses the character's existing source when there is one, so a new line
				// from that character cuts off the previous one.
				AudioObject audio = GetCharacterAudioObject(param.character, kind);
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = false;
				audio.mAudioSource.Play ();
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private void OnNull(PlayParam param, eKind kind)
	{
		// For the intro kind the bundle shown is derived from res_intro, the clip actually
		// requested.
		if (kind == eKind.BGMIntro) {
			Debug.LogWarning("AudioClip is null! {0} / {1}/ {2}",kind,!String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_intro, kind),param.res_name);
		}
		else {
			Debug.LogWarning("AudioClip is null! {0} / {1}/ {2}",kind,!String.IsNullOrEmpty(param.assetbundle)?param.assetbundle:GetAssetBundleName(param.res_name, kind),param.res_name);
		}
	}

	private string GetAssetBundleName(string res, eKind kind)
	{
		// Names listed as common sounds always come from the shared bundle, whatever their kind.
		if (mDefine.mCmnSoundList.ContainsKey(res)) 
		{
			return mDefine.assetBundleCmn;
		}
		var config = LoaderSetting.instance.setting_AssetBundleLoad;
		// When the loader setting selects Resource for BGM, BGM and intro return the resource name
		// itself in place of a bundle name.
		if (config.FILE_SWITCH_AT_BGM == Setting_AssetBundleLoad.FILE_SWITCH_BGM.Resource) {
			//BGMだったらリソースで参照する
			if (kind == eKind.BGM || kind == eKind.BGMIntro) {
				return res;
			}
		}
		return mKindSettings.Where(c=>c.mKind == kind).First().assetbundle;
	}
	
	private AssetBundle GetAssetBundle(string bundleName)
	{
		return AssetBundleDLFromXML.instance.table(bundleName);
	}

    /// <summary>
    /// Runs every frame but does work only after a volume change or new play raises the flag, then
    /// lowers it.
    /// </summary>
    private void UpdateVolume()
    {
        if (isChangeVolume)
        {
            for (int i = 0 ; i < mAudioSource.Count ; i ++) 
            {
                AudioList List = mAudioSource.ElementAt(i);
                for (int j = 0 ; j < List.mAudioList.Count ; j ++) 
                {
                    AudioObject ASO = List.mAudioList.ElementAt(j);
                    if (!ASO.mIsForceVolumeChange)
                    {
                        AudioSource AS = ASO.mAudioSource;
                        // Sources under a fade are skipped; all others get baseVolume × user
                        // volume.
                        AS.volume = GetKindSetting(List.mKind).baseVolume * GetKindSetting(List.mKind).volume;
                    }
                }				
            }

            UpdateVolumeNgui();

            isChangeVolume = false;
        }
    }

    /// <summary>
    /// Drops entries that are null or have no gameObject; j-- keeps the index on the element that
    /// shifted into the removed slot.
    /// </summary>
    private void CheckNguiSound()
    {
        for (int i = 0 ; i < mSoundNGUI.Count ; i ++) 
        {
            NguiAudioList List = mSoundNGUI.ElementAt(i);
            for (int j = 0 ; j < List.mAudioList.Count ; j ++) 
            {
                var sound = List.mAudioList.ElementAt(j);
                if (sound == null || sound.gameObject == null)
                {
                    List.mAudioList.Remove(sound);
                    j--;
                }
            }
        }
    }
	private void UpdateVolumeNgui()
	{
		for (int i = 0 ; i < mSoundNGUI.Count ; i ++) 
		{
			NguiAudioList List = mSoundNGUI.ElementAt(i);
            for (int j = 0 ; j < List.mAudioList.Count ; j ++) 
			{
                // NGUI sounds get the same product as pooled sources of their kind.
                List.mAudioList.ElementAt(j).volume = GetKindSetting(List.mKind).baseVolume * GetKindSetting(List.mKind).volume;
			}
		}
    }
    /// <summary>
    /// Registers a UI sound under a kind, creating that kind's list on first use, flags a volume
    /// pass and prunes dead entries.
    /// </summary>
    public void AddAudio(eKind kind, UIPlaySound sound)
    {
        lock (mSoundNGUI)
        {
            if (mSoundNGUI.Where(c => c.mKind == kind).Count() == 0)
            {
                mSoundNGUI.Add(new NguiAudioList
                               {
                                   mKind = kind,
                                   mAudioList = new List<UIPlaySound>(),
                               });
            }
            var List = mSoundNGUI.Where(c => c.mKind == kind).First ();
            List.mAudioList.Add(sound);
            isChangeVolume = true;
            CheckNguiSound();
        }
    }
	/// <summary>
	/// Static so callers need no instance; does nothing if the manager or its listener does not
	/// exist.
	/// </summary>
	public static void SetAudioListener(bool set)
	{
        if (SystemBase<AudioManager2>.Instance == null || SystemBase<AudioManager2>.Instance.audioListener == null)
        {
            return;
        }
        SystemBase<AudioManager2>.Instance.audioListener.enabled = set;
	}
}
