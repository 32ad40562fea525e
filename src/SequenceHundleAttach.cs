/*
 * Registers the prefab loaded for this step as a chara object under the step's name, so later
 * steps can find it; the step itself does nothing and counts as finished at once.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleAttach : ISequenceHundle {

	public SequenceHundleAttach(MonoBehaviour from, UriElement item) : base (from,item){
	}
	
	/// <summary>
	/// 固有モデルデータを解釈し、 ISequenceHundle をアタッチする。
	/// </summary>
	/// <returns>The f.</returns>
	/// <param name="valvoria">Valvoria.</param>
	public override ISequenceHundle postVALVORIA(ILoadPrefabsDecorator valvoria) {
		// The key becomes chara@ plus the element name, for example chara@hero.
		ISequenceHundle.setCharaceter(ISequenceHundle.chara_categ.chara,valvoria.element, valvoria.newpref);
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
		yield break;
	}
}
