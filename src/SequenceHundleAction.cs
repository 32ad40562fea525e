/*
 * Tweens a registered character to the step's scale, position and alpha. The step reports finished
 * once the tween calls back, by method name, into an AttachSequenceHundle added to that character.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleAction : ISequenceHundle {

	public SequenceHundleAction(MonoBehaviour from, UriElement item) : base (from,item){
	}
	
	/// <summary>
	/// Set only by the tween-finished callback; if no target is registered, no tween starts and
	/// this stays false.
	/// </summary>
	public bool moved;
	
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
		return moved;
	}
	
	/// <summary>
	/// view 
	/// </summary>
	public override IEnumerator View() {
		
		GameObject map_target = getCharacter(element);
		
		if (map_target != null) {
			
			/// キャラクターにTweenの完了検出率理コンポーネントを付けて
			/// ISequenceHundle通知させる.
			
			AttachSequenceHundle action_hundler = map_target.AddComponent<AttachSequenceHundle>();
			action_hundler.callback += ()=>{
				moved = true;
			};
			
			NGUIUtil_TweenController.Setting setting = new NGUIUtil_TweenController.Setting ();
			/// init 可変データを初期化する
			
			setting.time = element.seq_time;
			setting.scale = element.scale;
			setting.pos = element.position;
			setting.target = map_target;
			setting.alpha_target = map_target;
			setting.alpha = element.alpha;
			setting.easetypes = new iTween.EaseType[]{iTween.EaseType.easeInOutQuart};
			
			// Only the method name is passed, and it matches setMovindFromAnime on the component
			// added above, whose callback sets moved.
			NGUIUtil_TweenController.Begin(setting
			                               , AttachSequenceHundle.callback_methodname
			                               );
		}
		
		yield break;
	}
}
