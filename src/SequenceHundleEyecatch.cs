/*
 * Shows the eyecatch object, turns off autoplay on its animator controller and plays its sound
 * effect. The step reports finished once its animator is in the end clip state, which is checked
 * no earlier than the 30th isFinish call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SequenceHundleEyecatch : ISequenceHundle {
	
	public SequenceHundleEyecatch(MonoBehaviour from, UriElement item) : base (from,item){
	}

	/// <summary>
	/// Joined with the controller's animator layer as layer.state and hashed, so a layer named Base
	/// compares against the hash of Base.UI_layout_short_clip@end.
	/// </summary>
	private static string animation_disable = "UI_layout_short_clip@end";
	
	//　消すまでのフレーム
	private int framelimit = 30;
	private int framecount;
	
	/// <summary>
	/// 固有モデルデータを解釈し、 ISequenceHundle をアタッチする。
	/// </summary>
	/// <returns>The f.</returns>
	/// <param name="valvoria">Valvoria.</param>
	public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria) {
		return this;
	}

	BRINENEX_Animator_Controll ctr;
	Animator anim;
	
	/// <summary>
	/// Hides the animated object only if View found an Animator.
	/// </summary>
	public override void close() {
		if (anim) {
			anim.gameObject.SetActive(false);
		}
	}
	/// <returns><c>true</c>, if finish was ised, <c>false</c> otherwise.</returns>
	public override bool isFinish() {
		framecount ++;
		if (framecount < framelimit) {
			return false;
		}
		var b1 = anim.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(string.Format("{0}.{1}", ctr.AnimatorLayer, animation_disable));
	
		return b1;
	}
	/// <summary>
	/// アイキャッチを表示する。
	/// </summary>
	public override IEnumerator View() {
		//キャラクターカテゴリを対象
		GameObject c = ISequenceHundle.getCharacter(ISequenceHundle.chara_categ.eyecatch);
		c.SetActive(true);
		
		ctr = c.GetComponent<BRINENEX_Animator_Controll>();
		if (ctr == null) {
			ctr = c.AddComponent<BRINENEX_Animator_Controll>();
		}
		
		if (ctr) {
			ctr.isAutoPlay = false;
			SystemBase<AudioManager2>.Instance.ReqSE("se_eyecatch");
		}
		
		// ctr and anim are set only here, so isFinish depends on View having run.
		anim = c.GetComponent<Animator>();
		
		yield break;
	}	
}
