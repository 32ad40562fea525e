/*
 * Adds a screen-fit component to the prefab after the base post-load step.
 */
using UnityEngine;

public class VALVORIAScreenFit : VALVORIADefault
{

	public VALVORIAScreenFit ()
	{

	}
	
	public override void PostAction ()
	{
		base.PostAction ();

		newpref.AddComponent<NGUIUtil_FitScreen> ();
	}
}
