using UnityEngine;

/// <summary>
/// Tells a fader to open once loading has ended and its object is still there.
/// </summary>
public class ADCLoadWaiter
{
	GameObject target;

	public ADCLoadWaiter(GameObject target)
	{
		this.target = target;
	}

	public bool isChange()
	{
		return target != null && !LoadBase.isLoading();
	}
}
