/*
 * Marks a registered character card as speaking or resting. active restores full colour and shows
 * the balloon; rest dims the card and hides the balloon. The step counts as finished at once.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleActive : ISequenceHundle {
	public SequenceHundleActive(MonoBehaviour from, UriElement item) : base (from,item){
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

		// Every act other than rest counts as active, since only those two share this handler.
		if (getSeq(element) != act.rest) {
			active(_target);
		} else {
			rest(_target);
		}
		yield break;
	}
	
	void active(GameObject tgt) {
		// Expects children cardbase/card with a UIWidget and a direct child named balloon on the
		// target.
		UIWidget target = tgt.transform.FindChild("cardbase").gameObject.transform.FindChild("card").GetComponent<UIWidget>();
		target.color = new Color(1f,1f,1f,1f);
		
		GameObject balloon = tgt.transform.FindChild("balloon").gameObject;
		balloon.SetActive(true);
	}

	void rest(GameObject tgt) {
		UIWidget target = tgt.transform.FindChild("cardbase").gameObject.transform.FindChild("card").GetComponent<UIWidget>();
		// 0.4 on each colour channel with alpha 1 keeps the card opaque but darker.
		target.color = new Color(0.4f,0.4f,0.4f,1f);
		
		GameObject balloon = tgt.transform.FindChild("balloon").gameObject;
		balloon.SetActive(false);
	}
}
