/*
 * Plays a timed level-up animation. Play shows the object, fires the IN trigger and restarts a
 * timer that updateControll advances each frame. The step moves In to Out after the loop time and
 * Out to End after the end time.
 */
using UnityEngine;

public class MonsterStrengtheningLevelUp : UIControllBase
{
	public enum PlayStep
	{
		In,
		Out,
		End,
	}
	
	PlayStep step;
	Animator animator;
	
	float _elapsed;
	float _loop_duration = 0.5f;
	float _end_duration = 1.0f;
	
	public void SetView (bool flag)
	{
		NGUITools.SetActive (this.gameObject, flag);
	} // SetView ()
	
	public void Play (float loop, float end)
	{
		SetView (true);
		
		animator.SetTrigger ("IN");
		
		_elapsed = 0;
		_loop_duration = loop;
		_end_duration = end;
		
		step = PlayStep.In;
	} // Play ()
	
	protected override void awakeControll ()
	{
		animator = GetComponent<Animator> ();
	} // awakeControll ()
	
	protected override void startControll ()
	{}
	
	protected override void updateControll ()
	{
		_elapsed += Time.deltaTime;
		switch (step) {
		case PlayStep.In :
			if (_loop_duration <= _elapsed) {
				step = PlayStep.Out;
				
				animator.SetBool ("in", false);
				animator.SetTrigger ("out");
			}
			break;
		case PlayStep.Out :
			// The timer is not reset on entering Out, so end counts from Play. With loop 0.5 and
			// end 1.0, Out lasts about 0.5 s.
			if (_end_duration <= _elapsed) {
				step = PlayStep.End;
			}
			break;
		}
	} // updateControll ()
	
	protected override void destroyControll ()
	{}
}
