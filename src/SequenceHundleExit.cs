/*
 * Ends the sequence state and queues a final fade-out tied to the VSequence instance being gone;
 * the step counts as finished at once.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleExit : ISequenceHundle {

	public SequenceHundleExit(MonoBehaviour from, UriElement item) : base (from,item){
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
		
		LLState_VSequence.callStateEnd ();
		
		var quename = "SequenceHundleExit.toFadeout";
		// The bool lambda checks that no VSequence instance remains; the other applies a zero-time
		// fade-out mask.
		QueboxCollection.createQueboxAndAddQue(quename
		                                       , ()=>{
			return LocationEntityBase<VSequence>.getInstance() == null;
		}
		                                       ,()=>{
			Debug.Log("call to {0}", quename);
			SequenceHundleFade.OutMask(0f , null);
		}
		                                       );
		
		yield break;
	}	
}
