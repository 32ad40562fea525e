/*
 * Slides a lobby panel between its place and one screen width to the right, registering each
 * controller in a static dictionary keyed by LoadUri.getUriParent of its transform. Start plays
 * the hidden tween. setActive stores the caller's callback and starts Play with the Enable or
 * Disable setting. Play calls UIPanelStatic with false on the root and names OnPlayCallBack as the
 * tween's end method. At that point the stored callback runs, followed by the restore of
 * UIPanelStatic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyPanelController : DialogController {
	public static float[] tween_movetime = new float[]{0.3f,0.3f};
	public static float[] tween_alpha = new float[]{1f,0f};
	public static Vector3[] tween_scale = new Vector3[]{Vector3.one,Vector3.one};
	public static Vector3[] pos = new Vector3[]{Vector3.zero,Vector3.right*Screen.width};
	public static iTween.EaseType[] tween_type = new iTween.EaseType[]{iTween.EaseType.easeInOutCubic,iTween.EaseType.easeInOutCubic};
	public static Dictionary<string, LobbyPanelController> instance_collection = new Dictionary<string, LobbyPanelController>();
	/// <summary>
	/// The getter indexes the dictionary directly, so an unregistered key throws
	/// KeyNotFoundException instead of returning null.
	/// </summary>
	public LobbyPanelController instance{
		set{
			instance_collection[LoadUri.getUriParent(transform)] = value;
		}
		get{
			return instance_collection[LoadUri.getUriParent(transform)];
		}
	}
	
	public static LobbyPanelController getInstance<T>()where T:class{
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

	public void hidden(){
		NGUIUtil_TweenController.Begin(instance.Hidden(),string.Empty);
	}
	public void setActive(bool bl,System.Action callback = null){
		#region SYNC START
		lock(instance)
		{
			// Replaced on every call, before the early returns; with no callback an empty delegate
			// is stored.
			CallbackAction = callback??delegate{};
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
	
	GameObject tween_target { get; set; }
	protected override IEnumerator Play(NGUIUtil_TweenController.Setting setting,bool tomasking = false)
	{

		// Each Play appends one more closure. When instance is this object, setActive's reset of
		// CallbackAction keeps these from piling up across calls.
		CallbackAction += () => {
			LPDNGUI.UIPanelStatic(tween_target,true);
		};
		tween_target = LoadUri.getRootTransform(setting.target.transform).gameObject;
		LPDNGUI.UIPanelStatic(tween_target,false);
		NGUIUtil_TweenController.Begin(setting,"OnPlayCallBack");
		yield break;
	}

	System.Action CallbackAction { get; set; }
	protected virtual void OnPlayCallBack(){
		if (CallbackAction != null)
			CallbackAction();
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
