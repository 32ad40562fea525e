/// <summary>
/// Inspector settings of the battle camera: wall collision limits and when the camera starts to follow.
/// </summary>
[System.Serializable]
public class BattleCameraSetting
{
	public bool USE_CAMERA_COLLIGION;
	public float onwall_distance_y_rate;
	public float onwall_camera_smooth_rate;
	public float onwall_camera_y_min;
	public float onwall_camera_y_max;
	public float onwall_camera_z_min;
	public float onwall_camera_z_max;
	public bool onwall_y_use_distance;
	public int onwall_action_buffer_const;
	public int toMoveStartPoint;
}
