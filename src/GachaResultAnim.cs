/*
 * Plays one gacha result animation spawned by GachaResult. Awake mutes the BGM and turns off the
 * AudioListener, and Update ends the animation once the child camera's animation stops or is
 * missing, as a skip touch also does. Ending sends GoToResult, hides the skip layer and destroys
 * the object; OnDestroy restores the listener and fades the BGM back in only after the last
 * animation.
 */
using UnityEngine;

public class GachaResultAnim : MonoBehaviour
{
	Camera mainCamera;

	GachaResult gachaResult;

	UITouchResponse gachaAnimSkip;

	public void SetReceiver(GachaResult root, UITouchResponse skipTouch)
	{
		gachaResult = root;
		gachaAnimSkip = skipTouch;
		if (gachaAnimSkip != null)
		{
			gachaAnimSkip.SetTouchAction(OnDramaSkip);
		}
	}

	void Awake()
	{
		//BGMを消す
		AudioManager2.Instance.SetCustomVolume(AudioManager2.eOptionKind.BGM, 0.0f);
		mainCamera = gameObject.GetComponentInChildren<Camera>();
		//AudioListenerがないエラー表示排除用
		AudioManager2.SetAudioListener(false);
	}

	void Start()
	{
		OneTimeMaskManager.OutMask(typeof(LLState_Lobby_GachaResult), 0.1f);
	}

	void Update()
	{
		if (mainCamera == null || 
			mainCamera.animation == null || 
			mainCamera.animation.isPlaying == false)
		{
			OnDramaSkip();
		}
	}

	void OnDestroy()
	{
		AudioManager2.SetAudioListener(true);
		float vol = 1.0f;
		if(BackGroundFrame.data_other_settings != null){
			vol = BackGroundFrame.data_other_settings.bgm_volume;
		}
		if(GachaResult.isReplayAnime() == false)
		{
			AudioManager2.Instance.FadeIn(AudioManager2.eOptionKind.BGM, 1.0f, vol);
		}
	}

	void OnDramaSkip()
	{
		OnDramaEnd();
	}

	void OnDramaEnd()
	{
		OneTimeMaskManager.InMask(typeof(LLState_Lobby_GachaResult), 0f);
		// SendMessage runs GoToResult before the deferred Destroy, so mAnimCount is already
		// decremented when OnDestroy calls isReplayAnime.
		gachaResult.SendMessage("GoToResult");
		if (gachaAnimSkip != null)
		{
			gachaAnimSkip.SetView(false);
		}

		Destroy(gameObject);
	}
}
