/*
 * Serializable tuning values for tap movement, turning, attack approach, floor dragging, camera
 * angle limits, drag offsets and pinch input, plus a nested default for the character collider.
 */
using UnityEngine;

[System.Serializable]
public class TapMoveSetting
{
    //移動終了時の待機時間
    public float moveendWaitTime=0f;
    //振り向き時間
    public float rotateTime=0.3f;
    //!< this攻撃時キャラクターが接近する距離
    public float toattack_radius=2.5f;
    public float floor_drag_x = 0.015f;
    public float floor_drag_y = 0.5f;
    public float floor_drag_z = 0.015f;
    public float camera_angle_y_max = 10.0f;
    public float camera_angle_y_min = 350f;
    public float camera_angle_y_half = 180f;
    public float drag_y_offse = 0.1f;
    public float drag_y_offse_min = 0.5f;
    public float drag_y_offse_max = 30f;
    public float characterHeight = 3f;
    /**
     *  ピンチ入力であとの持続時間
     */
    public float pinch_range = 0.5f;

	//characterColliderのデータ
	public CharacterCollider characollider = new CharacterCollider();


	/// <summary>
	/// Default collider center, height, radius and layer for a character; the center sits 1 unit
	/// above the object's origin.
	/// </summary>
	[System.Serializable]
	public class CharacterCollider
	{
		public Vector3 center = new Vector3(0.0f, 1.0f, 0.0f);
		public float height  = 2.0f;
		public float radius  = 1.5f;
		public int layer = Define._layer_Layer3D_Tap;
	}
}
