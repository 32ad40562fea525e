using UnityEngine;
using System.Collections;

/// <summary>
/// Does nothing and is finished immediately. It handles "none" and any act that has no handler of
/// its own.
/// </summary>
public class SequenceHundleDefault : ISequenceHundle {

	public SequenceHundleDefault(MonoBehaviour from, UriElement item) : base (from,item){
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
		yield break;
	}
}
