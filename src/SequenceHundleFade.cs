/*
 * Fades the one-time mask in or out over seq_time and reports finished when the mask calls back. A
 * new AttachSequenceHundle on the VSequence object receives that call through an EventDelegate
 * built from its method name. The static OutMask and InMask are also used directly, for example by
 * the exit step.
 */
using UnityEngine;
using System.Collections;

public class SequenceHundleFade : ISequenceHundle {

	public SequenceHundleFade(MonoBehaviour from, UriElement item) : base (from,item){
	}
	
	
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
		// A VSequence instance must exist even when the fade was started on BackGroundFrame, as
		// toFadein does.
		GameObject gob = LocationEntityBase<VSequence>.getInstance().gameObject;
		
		
		AttachSequenceHundle action_hundler = gob.AddComponent<AttachSequenceHundle>();
		action_hundler.callback += ()=>{
			moved = true;
		};
		
		EventDelegate setevent = new EventDelegate (action_hundler, AttachSequenceHundle.callback_methodname);

		
		Debug.Log("set mask ...{0}", element.seq);
		// Only fadeout selects OutMask; fadein and any other act fall through to InMask.
		switch (getSeq(element)) {
		case act.fadeout:
			OutMask(element.seq_time, setevent);
			break;
		default:
			InMask(element.seq_time, setevent);
			break;
		}
		
		yield break;
	}
	/// <summary>
	/// With no event given, nothing reports completion back to a handler.
	/// </summary>
	public static void OutMask(float time = 0f, EventDelegate setevent = null){
		OneTimeMaskManager.OutMask(typeof(SequenceHundleFade), time, setevent);
	}
	
	public static void InMask(float time = 0f, EventDelegate setevent = null){
		OneTimeMaskManager.InMask(typeof(SequenceHundleFade), time, setevent);
	}
	
	
}
