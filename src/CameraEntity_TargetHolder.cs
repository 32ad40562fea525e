using UnityEngine;

/// <summary>
/// The object a camera style follows and the one it looks at.
/// </summary>
public class CameraEntity_TargetHolder
{
	public GameObject target;
	public GameObject focus;
}
