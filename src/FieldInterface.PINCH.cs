/*
 * Tracks a two-finger pinch and turns the change in finger distance into camera height and depth
 * offsets. Update copies the current two touch positions and measures how far their distance has
 * moved from the distance recorded at construction. It adds a carried offset, clamps the sum to a
 * range based on screen width, and scales the result by the camera entity's on-wall Y and Z spans.
 */
using UnityEngine;
using System.Linq;
using System;

public partial class FieldInterface : MonoBehaviour {
	[Serializable]
	public class PinchStatus{
		public bool created;
		public bool isActive;
		public float firstPinchDistance;
		public float lastPinchDistance;
		public float Difference;
		public Vector2 first;
		public Vector3 second;
		public float addCameraYPos;
		public float addCameraZPos;
		public float diffefence_and_offset;
		public float offset;
		public bool isSet;
		public Vector3 camera;
		public Vector3 step1;
		public Vector3 step2;


		public float camera_y_min
		{
			get
			{
				// Each bound reads 0 when the camera entity is missing; Update skips its scaling
				// in that case.
				return !FieldInterface.cameraentity ? 0 : FieldInterface.cameraentity.onwall_camera_y_min;
			}
		}

		public float camera_y_max
		{
			get
			{
				return !FieldInterface.cameraentity ? 0 : FieldInterface.cameraentity.onwall_camera_y_max;
			}
		}

		public float camera_z_min
		{
			get
			{
				return !FieldInterface.cameraentity ? 0 : FieldInterface.cameraentity.onwall_camera_z_min;
			}
		}

		public float camera_z_max
		{
			get
			{
				return !FieldInterface.cameraentity ? 0 : FieldInterface.cameraentity.onwall_camera_z_max;
			}
		}

		public float nowDistance {
			get{
				// second is a Vector3 and is converted to Vector2 here, so its z component does
				// not affect the distance.
				return Vector2.Distance(first, second);
			}
		}

		float pinch_range
		{
			get
			{
				// The setting is a fraction of screen width. Example: a 1080-pixel screen and 0.5
				// give 540 pixels.
				return Screen.width * DevelopPlayerSettings.instance.tapMoveSetting.pinch_range;
			}
		}

		float math_diff
		{
			//0以下はカメラを前に近づけて、0以上はカメラを奥に遠ざけていくよな
			get{
				//それを少し調整してるよな
				//場面可動範囲最大値を超えないように制御しているみたいだよな
				return Mathf.Max(Mathf.Min(Difference + offset, pinch_range), pinch_range * -1f);
			}
		}

		public PinchStatus(){
			if(IsPinching){
				first = Input.touches[0].position;
				second = Input.touches[1].position;
				firstPinchDistance = Vector2.Distance(first, second);
			}
		}

		/// <summary>
		/// pinchOn
		/// </summary>
		public void Update(){
			isActive = true;
			lastPinchDistance = Vector2.Distance(first, second);
			first = Input.touches[0].position;
			second = Input.touches[1].position;

			// Measured against the distance captured when the record was built, not against the
			// previous frame.
			Difference = nowDistance - firstPinchDistance;

			if(FieldInterface.cameraentity){
				diffefence_and_offset = math_diff;
				// Linear mapping: at +pinch_range the full (max - min) span is added, at zero
				// nothing. Example: span 10, range 540, value 270 gives 5.
				addCameraYPos =	diffefence_and_offset * ((camera_y_max - camera_y_min) / (Screen.width * DevelopPlayerSettings.instance.tapMoveSetting.pinch_range));
				addCameraZPos = diffefence_and_offset * ((camera_z_max - camera_z_min) / (Screen.width * DevelopPlayerSettings.instance.tapMoveSetting.pinch_range));

			}

		}
	}
}
