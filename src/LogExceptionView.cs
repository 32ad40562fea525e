using UnityEngine;

/// <summary>
/// Debug switch of the on-screen error log window.
/// </summary>
public class LogExceptionView : MonoBehaviour
{
	bool active;

	public bool isActive {
		get { return active; }
		set {
			active = value;
			Debug.setDispErr(value);
		}
	}
}
