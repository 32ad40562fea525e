using UnityEngine;

/// <summary>
/// Uses only the fixed component list, skipping the base AddComponentList.
/// </summary>
public class VALVORIAPlayer : VALVORIADefault
{

	public VALVORIAPlayer ()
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
	}
}
