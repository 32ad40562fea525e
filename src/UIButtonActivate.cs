using UnityEngine;

/// <summary>
/// Button Activate
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
 	/// <summary>
	/// Target game object that will be activated or deactivated.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// The active state to set on the target.
	/// </summary>

	public bool state = true;
	
	/// <summary>
	/// This only sets the state to the fixed value; it does not toggle, so clicking again repeats
	/// the same state.
	/// </summary>
	void OnClick()
	{
		if (target != null)
		{  
			NGUITools.SetActive(target, state);
		}
	}
}
