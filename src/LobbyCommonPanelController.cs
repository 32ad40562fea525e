/*
 * Animates a lobby panel in and out, registering each controller in a static dictionary keyed by
 * LoadUri.getUriParent of its transform. Awake registers the controller and OnDestroy unregisters
 * it. Start plays the hidden tween. setActive looks up the registered controller and starts Play
 * with the Enable or Disable setting. Play calls UIPanelStatic with false on the root panel for
 * the length of the tween. GetSetting builds each tween from column 0 or 1 of the static arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyCommonPanelController : DialogController {
	public static float[] tween_movetime = new float[]{0.2f,0.6f};
	public static float[] tween_alpha = new float[]{1f,0f};
	public static Vector3[] tween_scale = new Vector3[]{Vector3.one,Vector3.one};
	/// <summary>
	/// Screen.width is read once, when the static fields initialize; column 1 places the panel one
	/// screen width to the left.
	/// </summary>
	public static Vector3[] pos = new Vector3[]{Vector3.zero,Vector3.left*Screen.width};
	public static iTween.EaseType[] tween_type = new iTween.EaseType[]{iTween.EaseType.easeInOutCubic,iTween.EaseType.easeInOutCubic};
	public static Dictionary<string, LobbyCommonPanelController> instance_collection = new Dictionary<string, LobbyCommonPanelController>();
	/// <summary>
	/// The getter indexes the dictionary directly, so a key that was never registered throws
	/// KeyNotFoundException rather than returning null.
	/// </summary>
	public LobbyCommonPanelController instance{
		set{
			instance_collection[LoadUri.getUriParent(transform)] = value;
		}
		get{
			return instance_collection[LoadUri.getUriParent(transform)];
		}
	}

	/// <summary>
	/// Returns null when no entry's key equals T's full type name.
	/// </summary>
	public static LobbyCommonPanelController getInstance<T>()where T:class{
		if (!instance_collection.ContainsKey(typeof(T).ToString()))
			return null;
		return instance_collection[typeof(T).ToString()];
	}

	void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start () {
		hidden();
	}

	void OnDestroy(){
		LobbyCommonPanelController current;
		// The reference check keeps an older controller's destruction from clearing a newer
		// controller registered under the same key.
		if (instance_collection.TryGetValue(LoadUri.getUriParent(transform), out current) && object.ReferenceEquals(current, this))
			instance = null;
	}

	public void hidden(){
		NGUIUtil_TweenController.Begin(instance.Hidden(),string.Empty);
	}
	public void setActive(bool bl){
		#region SYNC START
		lock(instance_collection)
		{
			// This null check catches an entry cleared by OnDestroy; only a controller that is
			// already active under an active root goes on to play.
			if(instance == null)
				return;
			if (!instance.gameObject.activeSelf)
				return;
			if(!LoadUri.getRootTransform(instance.transform).gameObject.activeSelf)
				return;
		#endregion SYNC END
			instance.gameObject.SetActive(true);
			if(bl){
				instance.StartCoroutine (instance.Play (instance.Enable(), bl));
			}
			else{
				instance.StartCoroutine (instance.Play(instance.Disable(),bl));
			}
		}
	}


	protected override IEnumerator Play(NGUIUtil_TweenController.Setting setting,bool tomasking = false){
		LPDNGUI.UIPanelStatic(LoadUri.getRootTransform(setting.target.transform).gameObject,false);
		NGUIUtil_TweenController.Begin(setting,string.Empty);
		// For a setting time of 0.6 the wait is 0.9 seconds, which gives the tween time to end
		// before UIPanelStatic is called with true.
		yield return new WaitForSeconds(setting.time*1.5f);
		LPDNGUI.UIPanelStatic(LoadUri.getRootTransform(setting.target.transform).gameObject,true);
	}


	protected override DialogSetting GetSetting (int index)
	{
		DialogSetting setting = new DialogSetting();
		setting.target = this.gameObject;
		setting.alpha_target = this.gameObject;
		// index must be 0 or 1; any other value throws IndexOutOfRangeException.
		setting.tween_movetime = tween_movetime[index];
		setting.tween_scale = tween_scale[index];
		setting.tween_alpha = tween_alpha[index];
		setting.pos = pos[index];
		setting.tween_type = tween_type[index];
		return setting;
	}


}
