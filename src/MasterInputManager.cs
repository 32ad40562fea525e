using UnityEngine;

/// <summary>
/// The device back key: each press goes to the current state's OnBackButton, while no state change
/// runs.
/// </summary>
public class MasterInputManager : MonoBehaviour
{
	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape)) {
			return;
		}
		var frame = LocationEntityBase<BackGroundFrame>.getInstance();
		if (frame != null && frame.state != null && !BackGroundFrame.isChangeLocation) {
			frame.state.OnBackButton();
		}
	}
}
