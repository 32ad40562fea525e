/*
 * Lazily finds and caches the cameras that render the Layer3D, UI Back and UINGUI layers. Each
 * getter searches again whenever its cache is null, which also covers a cached camera that has
 * been destroyed, since Unity compares destroyed objects equal to null.
 */
using UnityEngine;

public class ObjectCamera : MonoBehaviour {

	// レイヤーを加味してカメラを返す
	private static Camera _Fieldbox = null;
	public static Camera Fieldbox {get{
			if (_Fieldbox == null) {
				_Fieldbox = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Layer3D"));
			}
		return _Fieldbox;
		}}
	private static Camera _TouchCharacter;
	public static Camera TouchCharacter {get{
			if (_TouchCharacter == null) {
	            _TouchCharacter = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI Back"));
			}
		return _TouchCharacter;
		}}
	private static Camera _NGUICamera;
	public static Camera NGUICamera {get{
			if (_NGUICamera == null) {
	            _NGUICamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UINGUI"));
			}
		return _NGUICamera;
		}}
}
