/*
 * Spawns a screen-filter effect with the fixed component list only, then gives it a fader that
 * waits on the load and steps at the loader's screen-filter time.
 */
using UnityEngine;

public class VALVORIAEffects : VALVORIADefault
{
	public VALVORIAEffects ()
	{
	}
	
	protected override void SetTransform ()
	{
		base.SetTransform ();
	}
	
	protected override void AddComponentList ()
	{
		AddComponentFixList ();
	}
	
	public override void preAction ()
	{
		base.preAction ();
	}

	public override void PostAction ()
	{
		base.PostAction ();

		newpref.AddComponent<ACIFader> ().setDelegater (new ADCLoadWaiter (this.newpref)).setStepTime (LoaderSetting.screenfilter_time);
		// Adds a container keyed by the prefab's name, holding its child fader, to the background
		// frame's screen-filter list.
		var q = LocationEntityBase<BackGroundFrame>.getInstance ().screenfiler;
		var s = new BackGroundFrame.ScreenFilterContainer ();
		s.Key = this.newpref.name;
		s.fader = this.newpref.GetComponentInChildren<ACIFader> ();
		q.Add (s);
	}
}
