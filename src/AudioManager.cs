/*
 * Plays and stops background music, sound effects, looping effects and voices through a fixed pool
 * of AudioSource components that Awake adds to this GameObject, grouped by eKind. Req* methods
 * start a play coroutine by its string name from mCoroutineNameList, so Stop can cancel a pending
 * request of that kind with StopCoroutine using the same name. Each play coroutine fetches an
 * AudioClip from the bundle chosen by GetAssetBundleName, waits until the clip is ready, and hands
 * it to the kind's next source in round-robin order. Every frame, Update sets each source's volume
 * to base times custom volume, except while StopAudio is fading that source.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

using A = VoiceSetting;

public class AudioManager : SystemBase<AudioManager> {

	//------------------------------------------------------------
	// 内部クラス
	//------------------------------------------------------------
	public enum eKind {
		BGMIntro,
		BGM,
		SE,
		SELoop,
		Voice,
	}

	public enum eOptionKind {
		BGM,
		SE,
		Voice,
	}

	/// <summary>
	/// One pooled source. mIsForceVolumeChange is true while StopAudio owns the volume, so
	/// UpdateVolume leaves that source alone.
	/// </summary>
	private class AudioObject {
		public bool mIsForceVolumeChange = false;
		public AudioSource mAudioSource = null;
	}

	/// <summary>
	/// The sources of one kind. mCurrentIdx is the index last handed out by GetNextAudioObject.
	/// </summary>
	private class AudioList {
		public int mCurrentIdx = 0;
		public List<AudioObject> mAudioList = new List<AudioObject>( );
	}

	/// <summary>
	/// Arguments handed to a play coroutine. res_intro is read only by PlayBGMIntro, isLoop only by
	/// the BGM coroutines, and assetbundle only by PlayVoice.
	/// </summary>
	private class PlayParam {
		public string res_intro;
		public string res_name;
		public bool isLoop;
		public string assetbundle;
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 定数
	//------------------------------------------------------------
	private static readonly string assetBundleCmn   = "UI_Preload";
	private static readonly string assetBundleSE    = LoaderSetting.sound_asset_se;
	private static readonly string assetBundleBGM   = LoaderSetting.sound_asset_bgm;
	private static readonly string assetBundleVoice = LoaderSetting.sound_asset_voice;

	// ループ始点をズラすサンプル数
	private static readonly ulong CHANGE_SAMPLE = 1152;
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 変数
	//------------------------------------------------------------
	public bool forceNoRequest = false;

	// 起動直後読み込んだ時サウンドリスト
	private Dictionary<string, string> mCmnSoundList = new Dictionary<string, string>( ) {
		{ "se_v_titlecall_01", string.Empty },
		{ "bgm_Title_into",    string.Empty },
		{ "bgm_Title_loop",    string.Empty }
	};
	// サウンド配列
	private Dictionary<eKind, int> mAudioNumList = new Dictionary<eKind, int>( ) {
		{ eKind.BGMIntro, 1 },
		{ eKind.BGM,      1 },
		{ eKind.SE,       1 },
		{ eKind.SELoop,   1 },
		{ eKind.Voice,    4 }
	};
	// Assetbundle
	private Dictionary<eKind, string> mBundleNameList = new Dictionary<eKind, string>( ) {
		{ eKind.BGMIntro, assetBundleBGM },
		{ eKind.BGM,      assetBundleBGM },
		{ eKind.SE,       assetBundleSE },
		{ eKind.SELoop,   assetBundleSE },
		{ eKind.Voice,    assetBundleVoice }
	};
	// コルーチン名
	private Dictionary<eKind, string> mCoroutineNameList = new Dictionary<eKind, string>( ) {
		{ eKind.BGMIntro, "PlayBGMIntro" },
		{ eKind.BGM,      "PlayBGM" },
		{ eKind.SE,       "PlaySE" },
		{ eKind.SELoop,   "PlaySELoop" },
		{ eKind.Voice,    "PlayVoice" }
	};
	// 基準ボリューム変数
	private Dictionary<eKind, float> mBaseVolumeList = new Dictionary<eKind, float>( ) {
		{ eKind.BGMIntro, 0.08f },
		{ eKind.BGM,      0.08f },
		{ eKind.SE,       0.15f },
		{ eKind.SELoop,   0.15f },
		{ eKind.Voice,    0.35f }
	};
	// カスタムボリューム変数
	private Dictionary<eKind, float> mCustomVolumeList = new Dictionary<eKind, float>( ) {
		{ eKind.BGMIntro, 1.00f },
		{ eKind.BGM,      1.00f },
		{ eKind.SE,       1.00f },
		{ eKind.SELoop,   1.00f },
		{ eKind.Voice,    1.00f }
	};

	/// <summary>
	/// Filled in Awake with one AudioList per kind. Methods that index it by kind assume Awake has
	/// already run.
	/// </summary>
	private Dictionary<eKind, AudioList> mAudioSource = new Dictionary<eKind, AudioList>( );
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 外部操作
	//------------------------------------------------------------
	public void SetCustomVolume( eOptionKind kind, float volume ) {
		switch( kind ) {
			case eOptionKind.BGM:
				mCustomVolumeList[eKind.BGMIntro] = volume;
				mCustomVolumeList[eKind.BGM] = volume;
				break;
			case eOptionKind.SE:
				mCustomVolumeList[eKind.SE] = volume;
				mCustomVolumeList[eKind.SELoop] = volume;
				break;
			case eOptionKind.Voice:
				mCustomVolumeList[eKind.Voice] = volume;
				break;
			default:
				Debug.LogError( "SetCustomVolume : kind not found {0}", kind );
				break;
		}
	}
	/// <summary>
	/// BGMIntro stands in for the BGM option because SetCustomVolume always writes the same value
	/// to both BGM kinds.
	/// </summary>
	public float GetCustomVolume( eOptionKind kind ) {
		switch( kind ) {
			case eOptionKind.BGM:
				return mCustomVolumeList[eKind.BGMIntro];
			case eOptionKind.SE:
				return mCustomVolumeList[eKind.SE];
			case eOptionKind.Voice:
				return mCustomVolumeList[eKind.Voice];
			default:
				Debug.LogError( "SetCustomVolume : kind not found {0}", kind );
				return 0f;
		}
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 内部メソッド
	//------------------------------------------------------------
	AudioObject GetAudioObject( eKind kind, int num = 0 ) {
		return mAudioSource[kind].mAudioList[num];
	}

	/// <summary>
	/// Advances the index before returning it. Voice has 4 sources, so successive calls after a
	/// reset return 1, 2, 3, 0, 1. Every other kind has a count of 1, so it always gets index 0 and
	/// a new sound replaces the current one.
	/// </summary>
	AudioObject GetNextAudioObject( eKind kind ) {
		if( !mAudioSource.ContainsKey( kind ) ) {
			Debug.LogError( "{0} not found", kind );
			return null;
		}
		AudioList la = mAudioSource[kind];
		la.mCurrentIdx = ( la.mCurrentIdx + 1 ) % mAudioNumList[kind];
		return la.mAudioList[la.mCurrentIdx];
	}

	void ResetAudioList( eKind kind ) {
		mAudioSource[kind].mCurrentIdx = 0;
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// オーバーライド
	//------------------------------------------------------------
	void Awake( ) {
		// AudioSourceを生成
		foreach( var v in Enum.GetValues( typeof( eKind ) ) ) {
			// Turns the boxed enum value into an eKind. The same round trip is used in StopAll and
			// UpdateVolume.
			eKind kind = (eKind)Enum.Parse( typeof( eKind ), v.ToString( ) );
			mAudioSource[kind] = new AudioList( );
			// Gives 1+1+1+1+4 = 8 sources in total, all on this GameObject.
			for( int i = 0; i < mAudioNumList[kind]; ++i ) {
				AudioSource src = gameObject.AddComponent<AudioSource>( );
				mAudioSource[kind].mAudioList.Add( new AudioObject {
					mAudioSource = src
				} );
			}
		}
		// AudioListenerを生成
		gameObject.AddComponent<AudioListener>( );
	}

	void Start( ) {
	}

	/// <summary>
	/// This constantly overrides any volume set directly on a source, except a source marked by
	/// StopAudio.
	/// </summary>
	void Update( ) {
		// ボリューム値の更新
		UpdateVolume( );
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 停止系メソッド
	//------------------------------------------------------------
	public void StopBGM( ) {
		Stop( eKind.BGMIntro );
		Stop( eKind.BGM );
	}
	public void StopSE( ) {
		Stop( eKind.SE );
	}
	public void StopSELoop( ) {
		Stop( eKind.SELoop );
	}
	public void StopVoice( ) {
		Stop( eKind.Voice );
	}

	/// <summary>
	/// fadetime is a count of frames. StopAudio has no yield when fadetime is 0, and a coroutine
	/// runs synchronously up to its first yield, so a 0 fade stops the sources before this method
	/// returns.
	/// </summary>
	public void Stop( eKind kind, float fadetime = 0f ) {
		StopCoroutine( mCoroutineNameList[kind] );
		StartCoroutine( StopAudio( kind, fadetime ) );
	}

	public void StopAll( ) {
		// 停止ｺﾙｰﾁﾝを止めないと、停止直後の再生が行われる場合があるので止める
		this.StopAllCoroutines( );
		foreach( var v in Enum.GetValues( typeof( eKind ) ) ) {
			eKind kind = (eKind)Enum.Parse( typeof( eKind ), v.ToString( ) );
			Stop( kind );
		}
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// 再生系メソッド
	//------------------------------------------------------------
	public void StopAndPlayBGM( string audioname, bool isLoop = true, float fadetime = 60.0f ) {
		StopCoroutine( mCoroutineNameList[eKind.BGM] );
		StopCoroutine( mCoroutineNameList[eKind.BGMIntro] );
		StartCoroutine( StopAndPlayCoroutine( audioname, isLoop, fadetime ) );
	}

	IEnumerator StopAndPlayCoroutine( string audioname, bool isLoop = true, float fadetime = 0f ) {
		Stop( eKind.BGMIntro, fadetime );
		Stop( eKind.BGM, fadetime );
		// Waits fadetime + 1 frames, for example 61 for the default of 60. Each yielded float just
		// means one frame, so ReqBGM runs only after a wait at least as long as StopAudio's fade.
		while( fadetime >= 0f ) {
			yield return --fadetime;
		}
		ReqBGM( audioname, isLoop );
		yield break;
	}

	public void ReqBGM( string name, bool isLoop, string intro = null ) {
		if( forceNoRequest ) return;
		// With an intro, PlayBGMIntro plays the intro once and then starts the main clip on the
		// BGM source.
		if( intro != null ) {
			StartCoroutine( mCoroutineNameList[eKind.BGMIntro], new PlayParam {
				res_intro = intro,
				res_name = name,
				isLoop = isLoop
			} );
		} else {
			StartCoroutine( mCoroutineNameList[eKind.BGM], new PlayParam {
				res_name = name,
				isLoop = isLoop
			} );
		}
	}

	public void ReqSE( string name ) {
		if( forceNoRequest ) return;
		StartCoroutine( mCoroutineNameList[eKind.SE], new PlayParam {
			res_name = name
		} );
	}

	public void ReqSELoop( string name ) {
		if( forceNoRequest ) return;
		StartCoroutine( mCoroutineNameList[eKind.SELoop], new PlayParam {
			res_name = name
		} );
	}

	public void ReqVoice( VoiceSetting setting, string name ) {
		// The value of the property named name on setting supplies the clip name, and
		// setting.assetbundle overrides the bundle. forceNoRequest is checked in the overload
		// called afterwards.
		System.Reflection.PropertyInfo info = MyRefretion.GetProperty<A>( setting, name );

		object o = info.GetValue( setting, null );
		if( o == null ) {
			Debug.LogError( "VoiceSetting : {0} is not property", name );
			return;
		}
		ReqVoice( o.ToString( ), setting.assetbundle );
	}

	public void ReqVoice( string name, string bundle = null ) {
		if( forceNoRequest ) return;
		StartCoroutine( mCoroutineNameList[eKind.Voice], new PlayParam {
			res_name = name,
			assetbundle = bundle
		} );
	}

	IEnumerator PlayBGM( PlayParam param ) {
		eKind kind = eKind.BGM;

		// AssetBundleからクリップ取得
		var loader = new FactoryAssetFromAssetBundle<AudioClip>( );
		// The load coroutine runs on the BackGroundFrame instance, so StopCoroutine and
		// StopAllCoroutines on this component cancel only the wait below, not the load.
		LocationEntityBase<BackGroundFrame>.getInstance( )
			.StartCoroutine( loader.loadAsync( GetAssetBundleName( param.res_name, kind ), param.res_name ) );
		// Keeps yielding, one frame per iteration, while Next returns true. The condition given to
		// it is that the loader has not finished.
		var loop = new TryLoop( ).setMethod( ( ) => {
			return loader.isLoaded == false;
		} );
		while( loop.Next( ) )
			yield return true;
		AudioClip audioClip = loader.LoadAsyncResult;
		if( audioClip == null ) {
			Debug.LogWarning( "PlayBGM: audioClip null {0}", param.res_name );
			yield break;
		}

		// The clip can exist before its audio data is ready to play, so this polls once per frame
		// at the end of the frame.
		while( true ) {
			if( audioClip.isReadyToPlay ) {
				AudioObject audio = GetNextAudioObject( kind );
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = param.isLoop;
				audio.mAudioSource.Play( );
				yield break;
			}
			yield return new WaitForEndOfFrame( );
		}
	}

	IEnumerator PlayBGMIntro( PlayParam param ) {
		eKind kind_intro = eKind.BGMIntro, kind = eKind.BGM;

		// AssetBundleからクリップ取得
		var loader = new FactoryAssetFromAssetBundle<AudioClip>( );
		LocationEntityBase<BackGroundFrame>.getInstance( )
			.StartCoroutine( loader.loadAsync( GetAssetBundleName( param.res_intro, kind_intro ), param.res_intro ) );
		var loop = new TryLoop( ).setMethod( ( ) => {
			return loader.isLoaded == false;
		} );
		while( loop.Next( ) )
			yield return true;
		AudioClip audioClipIntro = loader.LoadAsyncResult;
		if( audioClipIntro == null ) {
			Debug.LogWarning( "PlayBGMIntro: audioClipIntro null {0}", param.res_intro );
			yield break;
		}

		// AssetBundleからクリップ取得
		var loader2 = new FactoryAssetFromAssetBundle<AudioClip>( );
		LocationEntityBase<BackGroundFrame>.getInstance( )
			.StartCoroutine( loader2.loadAsync( GetAssetBundleName( param.res_name, kind ), param.res_name ) );
		var loop2 = new TryLoop( ).setMethod( ( ) => {
			return loader2.isLoaded == false;
		} );
		while( loop2.Next( ) )
			yield return true;
		AudioClip audioClip = loader2.LoadAsyncResult;
		if( audioClip == null ) {
			Debug.LogWarning( "PlayBGMIntro: audioClip null {0}", param.res_name );
			yield break;
		}


		while( true ) {
			// Only the intro's readiness is checked here.
			if( audioClipIntro.isReadyToPlay ) {
				AudioObject audio_intro = GetNextAudioObject( kind_intro );
				audio_intro.mAudioSource.clip = audioClipIntro;
				// The clip is also assigned so that the next line can read the intro's sample
				// count from the source.
				audio_intro.mAudioSource.PlayOneShot( audioClipIntro );

				AudioObject audio = GetNextAudioObject( kind );
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = param.isLoop;
				// The delay is in samples. With a 441000-sample intro, the main clip starts after
				// 441000 − 1152 = 439848 samples, overlapping the intro's end.
				audio.mAudioSource.Play( (ulong)audio_intro.mAudioSource.clip.samples - CHANGE_SAMPLE );
				yield break;
			}
			yield return new WaitForEndOfFrame( );
		}
	}

	IEnumerator PlaySE( PlayParam param ) {
		eKind kind = eKind.SE;

		// AssetBundleからクリップ取得
		AssetBundle assetbundle = GetAssetBundle( GetAssetBundleName( param.res_name, kind ) );
		if( assetbundle == null ) {
			Debug.LogWarning( "not ready assetbundle {0}", param.res_name );
			yield break;
		}
		AudioClip audioClip = assetbundle.Load( param.res_name, typeof( AudioClip ) ) as AudioClip;
		if( audioClip == null ) {
			Debug.LogWarning( "PlaySE: audioClip null {0}", param.res_name );
			yield break;
		}

		while( true ) {
			if( audioClip.isReadyToPlay ) {
				AudioObject audio = GetNextAudioObject( kind );
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = false;
				audio.mAudioSource.Play( );
				Debug.Log( ".. play {0}\n{1}\n{2}", param.res_name, LoadUri.getUriName(audio.mAudioSource.transform), audioClip.name );
				yield break;
			}
			yield return new WaitForEndOfFrame( );
		}
	}

	IEnumerator PlaySELoop( PlayParam param ) {
		eKind kind = eKind.SELoop;

		// AssetBundleからクリップ取得
		AssetBundle assetbundle = GetAssetBundle( GetAssetBundleName( param.res_name, kind ) );
		if( assetbundle == null ) {
			Debug.LogWarning( "not ready assetbundle {0}", param.res_name );
			yield break;
		}
		AudioClip audioClip = assetbundle.Load( param.res_name, typeof( AudioClip ) ) as AudioClip;
		if( audioClip == null ) {
			Debug.LogWarning( "PlaySELoop: audioClip null {0}", param.res_name );
			yield break;
		}

		while( true ) {
			if( audioClip.isReadyToPlay ) {
				AudioObject audio = GetNextAudioObject( kind );
				audio.mAudioSource.clip = audioClip;
				// Stays looping until StopSELoop, Stop or StopAll is called.
				audio.mAudioSource.loop = true;
				audio.mAudioSource.Play( );
				yield break;
			}
			yield return new WaitForEndOfFrame( );
		}
	}

	IEnumerator PlayVoice( PlayParam param ) {
		eKind kind = eKind.Voice;

		// AssetBundleからクリップ取得
		var loader = new FactoryAssetFromAssetBundle<AudioClip>( );
		LocationEntityBase<BackGroundFrame>.getInstance( )
			.StartCoroutine( loader.loadAsync( string.IsNullOrEmpty( param.assetbundle ) ? GetAssetBundleName( param.res_name, kind ) : param.assetbundle, param.res_name ) );
		var loop = new TryLoop( ).setMethod( ( ) => {
			return loader.isLoaded == false;
		} );
		while( loop.Next( ) )
			yield return true;
		AudioClip audioClip = loader.LoadAsyncResult;
		if( audioClip == null ) {
			Debug.LogWarning( "PlayVoice: audioClip null {0}", param.res_name );
			yield break;
		}

		while( true ) {
			if( audioClip.isReadyToPlay ) {
				AudioObject audio = GetNextAudioObject( kind );
				audio.mAudioSource.clip = audioClip;
				audio.mAudioSource.loop = false;
				audio.mAudioSource.Play( );
				yield break;
			}
			yield return new WaitForEndOfFrame( );
		}
	}
	//------------------------------------------------------------

	//------------------------------------------------------------
	// ヘルパーメソッド
	//------------------------------------------------------------
	string GetAssetBundleName( string res, eKind kind ) {
		// Names in mCmnSoundList come from the common bundle whatever the kind. For example,
		// "bgm_Title_loop" maps to "UI_Preload" instead of the BGM bundle.
		if( mCmnSoundList.ContainsKey( res ) ) {
			return assetBundleCmn;
		} else {
			return mBundleNameList[kind];
		}
	}

	AssetBundle GetAssetBundle( string bundleName ) {
		return AssetBundleDLFromXML.instance.table( bundleName );
	}

	IEnumerator StopAudio( eKind kind, float fadetime = 0f ) {
		// サウンドを一時保存変数に格納
		Dictionary<AudioObject, float> startVolumes = new Dictionary<AudioObject, float>( );
		List<AudioObject> audios = new List<AudioObject>( );
		for( int i = 0; i < mAudioNumList[kind]; ++i ) {
			// Every source of the kind is flagged, but only sources that have a clip are faded.
			AudioObject audio = GetAudioObject( kind, i );
			float volume = audio.mAudioSource.volume;
			audio.mIsForceVolumeChange = true;
			if( audio.mAudioSource.clip != null ) {
				audios.Add( audio );
				startVolumes.Add( audio, audio.mAudioSource.volume );
			}
		}
		int _timer = 0;
		if( fadetime == 0f ) {
			foreach( var s in audios ) {
				s.mAudioSource.volume = 0f;
			}
		} else {
			// Runs exactly fadetime times for a whole number, for example 60 iterations for 60,
			// one frame each. Every step subtracts startVolume/fadetime, so 0.08 drops by about
			// 0.00133 per frame and reaches about zero on the last step.
			while( fadetime > _timer++ ) {
				foreach( var s in audios ) {
					s.mAudioSource.volume -= startVolumes[s] / fadetime;
				}
				yield return true;
			}
		}
		// Forces exact silence whatever rounding the steps above left behind.
		foreach( var s in audios ) {
			s.mAudioSource.volume = 0f;
		}
		for( int i = 0; i < mAudioNumList[kind]; ++i ) {
			AudioObject audio = GetAudioObject( kind, i );
			audio.mAudioSource.Stop( );
			// Clearing the clip also means a later StopAudio skips this source when fading.
			audio.mAudioSource.clip = null;
			// From the next Update, the volume goes back to base times custom for the next sound.
			audio.mIsForceVolumeChange = false;
			// Moving the index to 0 makes the next GetNextAudioObject start from index 1.
			ResetAudioList( kind );
		}
		yield break;
	}

	void UpdateVolume( ) {
		foreach( var v in Enum.GetValues( typeof( eKind ) ) ) {
			eKind kind = (eKind)Enum.Parse( typeof( eKind ), v.ToString( ) );
			for( int i = 0; i < mAudioNumList[kind]; ++i ) {
				AudioObject audio = mAudioSource[kind].mAudioList[i];
				// A flagged source keeps whatever volume StopAudio last wrote until StopAudio
				// clears the flag.
				if( audio.mIsForceVolumeChange == false ) {
					audio.mAudioSource.volume = mBaseVolumeList[kind] * mCustomVolumeList[kind];
				}
			}
		}
	}
	//------------------------------------------------------------
}
