/*
 * Runs the closing sequence: an optional eyecatch, a fade-in mask, building the close object,
 * waiting on sequence progress, then creating the exit step. Progress is measured against the
 * ProgressList length read when View starts, so entries added after that point are what keep the
 * wait going. moved is set only at the very end, after the exit handler has been built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SequenceHundleSetupClose : ISequenceHundle {


	public SequenceHundleSetupClose(MonoBehaviour from, UriElement item) : base (from,item){
	}

	

	public bool moved;
	
	/// <summary>
	/// Length of the fade-in, and the wait before the close object is built.
	/// </summary>
	public static float mask_actiontime = 1.5f;
	public static float mask_actiontime2 = 0.2f;
	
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
		Debug.Log("Sequence . setup...{0}", getSeq(element));
		
		TryLoop loop = new TryLoop();
		var _tmp = LocationEntityBase<VSequence>.getInstance().isProgressFinish;
		var _before_count = LocationEntityBase<VSequence>.getInstance().ProgressList.Count;
		
		System.Action _execute = () => {Debug.Log("setup.callback.execute !");};
		System.Action _postact = () => {Debug.Log("setup.postact.execute !");};
		List<float> _fadetime = new List<float> {mask_actiontime,mask_actiontime2};
		
		_execute += () => {
			call_Sequence_Close();
		};
		_postact += () =>{
			toExit();
		};
		
		// Steps the eyecatch one frame at a time, then waits until it reports its end state,
		// before any fading starts.
		if (LocationEntityBase<VSequence> . getInstance () . isEyechatchEvent) {
			var eyecatch = new SequenceHundleEyecatch(owner, element);
			IEnumerator it = eyecatch.View();
			while (it.MoveNext()) {
				yield return true;
			}
			while (!eyecatch.isFinish()) {
				yield return true;
			}
		}
		
		// フェードインマスク
		toFadein(_fadetime[0]);
		// The close object is built only after the fade-in time has passed.
		yield return new WaitForSeconds(_fadetime[0]);
		
		_execute();

		// シーケンス挙動
		yield return true;
		
		// The condition holds while progress is unfinished and more entries exist than at the
		// start. For example, with 3 entries at the start and a 4th added by the close content,
		// waiting goes on until isProgressFinish turns true.
		loop.setMethod(
			() => {
			return LocationEntityBase<VSequence> . getInstance () . isProgressFinish == false 
			                            && LocationEntityBase<VSequence> . getInstance () . ProgressList.Count >_before_count;
		}
		);
		while ( loop.Next()) {
			yield return true;
		}
		
		
		// toExit builds the exit handler, which ends the sequence state and queues the final
		// fade-out.
		_postact();
		
		moved = true;
		
		yield break;
	}
}
