using UnityEngine;

/// <summary>
/// Inspector settings of one battle camera type (listed in Cameratype order): position, focus, HP gauge size.
/// </summary>
[System.Serializable]
public class BattleCameraSwitchSetting
{
	public enum Cameratype
	{
		Default,
		near,
		far,
	}

	public Vector3 position;
	public Vector3 addCameraPos;
	public Vector3 focusposition;
	public bool isCharacterFit;
	public int hpgauge_font_size;
	public float hpgauge_size = 1f;
}
