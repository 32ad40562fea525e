using System.Collections.Generic;
using eKind = AudioManager2.eKind;

/// <summary>
/// Sound settings of AudioManager2 for each kind of sound: bundle, number of sources, coroutine,
/// base and custom volume; and the sounds that come from the common (preloaded) bundle.
/// </summary>
public class AudioManager_DefineSetting
{
	public string assetBundleCmn { get { return LoaderSetting.sound_asset_preload; } }

	public Dictionary<string, string> mCmnSoundList = new Dictionary<string, string>() {
		{ "se_v_titlecall_01", string.Empty },
		{ "bgm_Title_into", string.Empty },
		{ "bgm_Title_loop", string.Empty },
	};

	public Dictionary<eKind, int> mAudioNumList = new Dictionary<eKind, int>() {
		{ eKind.BGMIntro, 1 }, { eKind.BGM, 1 }, { eKind.SE, 1 }, { eKind.SELoop, 1 }, { eKind.Voice, 4 },
	};

	/// <summary>
	/// Read from the loader settings when asked, as they are set after this object is made.
	/// </summary>
	public Dictionary<eKind, string> mBundleNameList { get { return new Dictionary<eKind, string>() {
		{ eKind.BGMIntro, LoaderSetting.sound_asset_bgm },
		{ eKind.BGM, LoaderSetting.sound_asset_bgm },
		{ eKind.SE, LoaderSetting.sound_asset_se },
		{ eKind.SELoop, LoaderSetting.sound_asset_se },
		{ eKind.Voice, LoaderSetting.sound_asset_voice },
	}; } }

	public Dictionary<eKind, string> mCoroutineNameList = new Dictionary<eKind, string>() {
		{ eKind.BGMIntro, "PlayBGMIntro" }, { eKind.BGM, "PlayBGM" }, { eKind.SE, "PlaySE" }, { eKind.SELoop, "PlaySELoop" }, { eKind.Voice, "PlayVoice" },
	};

	public Dictionary<eKind, float> mBaseVolumeList = new Dictionary<eKind, float>() {
		{ eKind.BGMIntro, 0.08f }, { eKind.BGM, 0.08f }, { eKind.SE, 0.15f }, { eKind.SELoop, 0.15f }, { eKind.Voice, 0.35f },
	};

	public Dictionary<eKind, float> mCustomVolumeList = new Dictionary<eKind, float>() {
		{ eKind.BGMIntro, 1.00f }, { eKind.BGM, 1.00f }, { eKind.SE, 1.00f }, { eKind.SELoop, 1.00f }, { eKind.Voice, 1.00f },
	};
}
