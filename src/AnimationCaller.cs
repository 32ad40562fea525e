/*
 * Static helpers that drive Unity's legacy Animation component by clip name: play, reverse,
 * crossfade, stop or pause, status queries and event registration. Every operation has a
 * GameObject overload that resolves the Animation through ObjectCharacterTemp.GetTemp and forwards
 * to the Animation overload. The reverse variants start at the clip end with a negative speed and
 * then reuse Play or CrossFade. CrossFade first restarts the character's previous clip, taken from
 * its CharacterCore and tuned by DevelopPlayerSettings, so the new clip fades in from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationCaller : MonoBehaviour
{
	#region play
	/// <summary>
	/// Returns silently when the animation, the name or its state is missing. With checkexists
	/// true, a clip that is already playing is left as is, so its time and speed are not reset.
	/// Otherwise time and speed are written to the state first; a clip that is already playing is
	/// restarted through PlayQueued with PlayNow, and the speed is set again on the state that call
	/// returns.
	/// </summary>
	public static void Play( Animation animation , string clip , float speed , bool checkexists , float time ) {
		if(animation ==null || clip == null || animation[clip] == null) return;
		if(checkexists && animation.IsPlaying(clip)) return;
		animation[clip].time = time;
		animation[clip].speed = speed;
		if (animation.IsPlaying(clip))
		{
			if(checkexists) return;
			animation.PlayQueued(clip, QueueMode.PlayNow).speed = speed;
		}else{
			animation.Play(clip);
		}
	}
	public static void Play( GameObject gameobject , string clip , float speed , bool checkexists , float time ) {
		Play ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , checkexists , time ) ;
	}
	/// <summary>
	/// Shorthand that always passes checkexists as false, so a running clip is restarted.
	/// </summary>
	public static void Play( Animation animation , string clip , float speed = 1.0f , float time = 0 ) {
		Play ( animation , clip , speed , false , time ) ;
	}
	public static void Play( GameObject gameobject , string clip , float speed = 1.0f , float time = 0 ) {
		Play ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , time ) ;
	}
	#endregion
	#region reverse
	/// <summary>
	/// A time of 0 means "start from the end": a clip of length 2.0 starts at 2.0 and runs
	/// backward. A positive speed is negated, so 1.5 becomes -1.5, while the default -1 passes
	/// through unchanged.
	/// </summary>
	public static void ReversePlay( Animation animation , string clip , float speed = -1.0f , float time = 0 ) {
		if(time == 0) time = animation[clip].length;
		if ( speed > 0 ) speed *= -1 ;
		Play ( animation , clip , speed , false , time ) ;
	}
	public static void ReversePlay( GameObject gameobject , string clip , float speed = -1.0f , float time = 0 ) {
		ReversePlay ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , time ) ;
	}
	#endregion
	#region crossfade
	//前回プレイしていたclip名を取得する
	//敵キャラも一緒に動かせるメソッド動作を要求する場合はCrossFadeメソッドの「ローカル変数lastclip」の取得方法を変える必要がある。
	static string getLastClip(Animation animation) {
		// Yields an empty string when the object has no CharacterCore, which makes CrossFade skip
		// the previous-clip replay.
		var character_core = ObjectCharacterTemp.GetTemp<CharacterCore>(animation.gameObject);
		var lastclip = string.Empty;
		if(character_core != null) lastclip = character_core.mAnimationState.m_anim_clip_old;
		return lastclip;
	}

	public static void CrossFade( Animation animation , string clip , float speed , bool checkexists , float time ) {
		if(animation ==null || clip == null || animation[clip] == null) return;
		if(checkexists && animation.IsPlaying(clip)) return;
		animation[clip].time = time;
		animation[clip].speed = speed;
		//前回のアニメーションを再生
		var crossFade = 0.3f; //前回のアニメーション再生失敗時に使用するデフォルトのクロスフェード値
		var lastclip = getLastClip(animation);

		// The previous clip is replayed only if it is named, has a state, is not already playing
		// and DevelopPlayerSettings exists; otherwise the fade length stays at the 0.3 default.
		if (!string.IsNullOrEmpty (lastclip) && animation [lastclip] != null && !animation.IsPlaying (lastclip) && DevelopPlayerSettings.instance != null) {
			// A time of 0 is moved to one fixed step before the end, e.g. length 1.0 with
			// fixedDeltaTime 0.02 gives 0.98, before the configured rewind is subtracted.
			if (animation [lastclip].time == 0) {
				animation [lastclip].time = animation [lastclip].length - Time.fixedDeltaTime;
			}
					// The configured Time rewinds the old clip, its speed is scaled by the
					// configured factor, and the configured crossfadeLength replaces the default.
					animation [lastclip].time = animation [lastclip].time - DevelopPlayerSettings.instance.battleAnimationCrossFade.Time;
					animation [lastclip].speed = animation [lastclip].speed * DevelopPlayerSettings.instance.battleAnimationCrossFade.speed;
					crossFade = DevelopPlayerSettings.instance.battleAnimationCrossFade.crossfadeLength;
					// 再生
					animation.Play (lastclip);
				}
		// Same branching as Play: a running clip is requeued with a zero-length fade, otherwise
		// the clip fades in over crossFade seconds from whatever is playing.
		if (animation.IsPlaying(clip))
		{
			if(checkexists) return;
			animation.CrossFadeQueued(clip, 0f, QueueMode.PlayNow).speed = speed;
		}else{
			animation.CrossFade(clip, crossFade);
			//なぜかわからない・・けど上まで書いたはずなのになぜかspeedが変わらないが許せなかったので再度writeしておく。
			animation[clip].speed = speed;
		}
	}

	public static void CrossFade( GameObject gameobject , string clip , float speed , bool checkexists , float time ) {
		CrossFade ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , checkexists , time ) ;
	}
	public static void CrossFade( Animation animation , string clip , float speed = 1.0f , float time = 0 ) {
		CrossFade ( animation , clip , speed , false , time ) ;
	}
	public static void CrossFade( GameObject gameobject , string clip , float speed = 1.0f , float time = 0 ) {
		CrossFade ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , time ) ;
	}
	#endregion
	#region reverse_cross
	public static void ReverseCrossFade( Animation animation , string clip , float speed = -1.0f , float time = 0 ) {
		// Same time and speed handling as ReversePlay, but the clip fades in through CrossFade.
		if(time == 0) time = animation[clip].length;
		if ( speed > 0 ) speed *= -1 ;
		CrossFade ( animation , clip , speed , false , time ) ;
	}
	public static void ReverseCrossFade( GameObject gameobject , string clip , float speed = -1.0f , float time = 0 ) {
		ReverseCrossFade ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , speed , time ) ;
	}
	#endregion
	#region control
	/// <summary>
	/// Returns null both for a null animation and for one with no clips; otherwise the name of
	/// every state, sorted with the default string comparer.
	/// </summary>
	public static string[] GetClipNames( Animation animation ) {
		if (animation == null) {
			return null;
		}
		if (animation.GetClipCount () == 0) {
			return null;
		}
		List<string> result = new List<string> ();
		foreach (AnimationState anm in animation) {
			result.Add( anm.name );
		}
		result.Sort();
		return result.ToArray ();
	}
	public static string[] GetClipNames( GameObject gameobject ) {
		return GetClipNames ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) );
	}
	
	/// <summary>
	/// Only a null animation is guarded; the wrap mode defaults to Loop.
	/// </summary>
	public static void ChangeWrapMode( Animation animation ,string clip , WrapMode mode = WrapMode.Loop ) {
		if(animation == null) return;
		animation[clip].wrapMode = mode;
	}
	public static void ChangeWrapMode( GameObject gameobject ,string clip , WrapMode mode = WrapMode.Loop ) {
		ChangeWrapMode( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , mode ) ;
	}
	public static void Stop( Animation animation ) {
		if(animation == null) return;
		animation.Stop();
	}
	public static void Stop( GameObject gameobject ) {
		Stop ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) ) ;
	}
	/// <summary>
	/// Stops every clip on the animation and returns this clip's time folded into its length, so a
	/// looping clip at 5.5 with length 2.0 yields 1.5. The result can be passed back as the time
	/// argument of Play to resume. Returns 0 when the animation or state is missing.
	/// </summary>
	public static float Pause( Animation animation , string clip ) {
		if(animation == null || animation[clip] == null) return 0;
		float result = animation[clip].time;
		if ( result > animation[clip].length ) {
			result %= animation[clip].length;
		}
		animation.Stop() ;
		return result ;
	}
	public static float Pause( GameObject gameobject , string clip ) {
		return Pause ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip ) ;
	}
	#endregion
	#region get_status
	public static bool CheckPlaying( Animation animation, string clip ) {
		return animation.IsPlaying(clip) ;
	}
	public static bool CheckPlaying( GameObject gameobject, string clip ) {
		return CheckPlaying ( ObjectCharacterTemp.GetTemp<Animation>(gameobject), clip ) ;
	}
	
	/// <summary>
	/// Returns 0 when the animation or the state is missing, the same as a zero-length clip.
	/// </summary>
	public static float GetLength( Animation animation , string clip ) {
		if(animation == null || animation[clip] == null) return 0;
		return animation[clip].length;
	}
	public static float GetLength( GameObject gameobject , string clip ) {
		return GetLength ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip ) ;
	}
	
	/// <summary>
	/// A missing animation or state reads as time 0.
	/// </summary>
	public static float GetTime( Animation animation , string clip ) {
		if(animation == null || animation[clip] == null) return 0;
		return animation[clip].time;
	}
	public static float GetTime( GameObject gameobject , string clip ) {
		return GetTime ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip ) ;
	}
#endregion
 
 	/// <summary>
 	/// The event is attached to the AnimationClip behind the state, not to the state itself.
 	/// </summary>
 	public static void AddEvent(Animation animation , string clip , AnimationEvent add_event ) {
		if(animation == null || animation[clip] == null) return ;
		animation[clip].clip.AddEvent( add_event );
		return ;
	}
	public static void AddEvent(GameObject gameobject , string clip , AnimationEvent add_event ) {
		AddEvent ( ObjectCharacterTemp.GetTemp<Animation>(gameobject) , clip , add_event ) ;
	}
}
