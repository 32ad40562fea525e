/*
 * Toggles a blinking alpha on a registered character. A call while no tween is running starts a
 * ping-pong TweenAlpha toward the step's alpha over seq_time. A call while one is running sets the
 * alpha to zero at once and disables the tween.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleFlash : ISequenceHundle {

	public SequenceHundleFlash(MonoBehaviour from, UriElement item) : base (from,item){
	}
	
	/// <summary>
	/// 固有モデルデータを解釈し、 ISequenceHundle をアタッチする。
	/// </summary>
	/// <returns>The f.</returns>
	/// <param name="valvoria">Valvoria.</param>
	public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria) {
		return this;
	}
	
	public override void close() {
	}
	public override bool isFinish() {
		return true;
	}
	
	/// <summary>
	/// view 
	/// </summary>
	public override IEnumerator View() {
		
		GameObject _target = getCharacter(element);
		// A missing tween is added disabled, so the check below treats it as not running.
		if (!_target.GetComponent<TweenAlpha>()) {
			_target.AddComponent<TweenAlpha>();
			_target.GetComponent<TweenAlpha>().enabled = false;
		}

		var t = _target.GetComponent<TweenAlpha>();
		
		// The enabled flag is the toggle state: a running ping-pong stays enabled until the next
		// flash step for the same target.
		if (t.enabled == false) {
			TweenAlpha tw = TweenAlpha.Begin(_target, element.seq_time, element.alpha);
			tw.style = UITweener.Style.PingPong;
		} else {
			TweenAlpha tw = TweenAlpha.Begin(_target, 0f, 0f);
			tw.style = UITweener.Style.Once;
			
			t.enabled = false;
		}
		
		yield break;
	}
	
}
