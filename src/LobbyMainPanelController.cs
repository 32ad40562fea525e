/*
 * Drives the main lobby panel's fade tweens, keeping one controller per LoadUri.getUriParent key
 * in a static dictionary. Start queues a check with QueboxCollection that waits for the location
 * entity to finish loading. It then hides the panel unless the lobby's current child state names
 * this root. setActive resets the completion callback and starts Play. Play holds a screen mask
 * and calls UIPanelStatic with false on the root until the tween reaches OnPlayCallBack.
 * CallbackAction is the shared state linking setActive, Play and the tween's end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyMainPanelController : DialogController {
	public static float[] tween_movetime = new float[]{0.3f,0.3f};
	public static float[] tween_alpha = new float[]{1f,0f};
	public static Vector3[] tween_scale = new Vector3[]{Vector3.one,Vector3.one};
    public static Vector3[] pos = new Vector3[] { Vector3.zero, Vector3.zero };
	public static iTween.EaseType[] tween_type = new iTween.EaseType[]{iTween.EaseType.easeInOutCubic,iTween.EaseType.easeInOutCubic};
	public static Dictionary<string, LobbyMainPanelController> instance_collection = new Dictionary<string, LobbyMainPanelController>();
	public LobbyMainPanelController instance{
		set{
			instance_collection[LoadUri.getUriParent(transform)] = value;
		}
		get{
			return instance_collection[LoadUri.getUriParent(transform)];
		}
	}
	
	public static LobbyMainPanelController getInstance<T>()where T:class{
		if (!instance_collection.ContainsKey(typeof(T).ToString()))
			return null;
		return instance_collection[typeof(T).ToString()];
	}

    System.Action CallbackAction = null;
	void Awake(){
        instance = this;
    }


    void OnDestroy()
    {
        LobbyMainPanelController current;
        if (instance_collection.TryGetValue(LoadUri.getUriParent(transform), out current) && object.ReferenceEquals(current, this))
            instance = null;
    }
	// Use this for initialization
	void Start () {

		//待機させる
		int counter = 0;
		//ちょっと待ちを作るため
		int countok = 10;

		// The component is found on the root transform by the parent-URI string; OKF reads
		// isProgressFinish from it on each call.
		ILocationEntity target = LoadUri.getRootTransform(transform).GetComponent(LoadUri.getUriParent(transform)) as ILocationEntity;

		System.Action hiddenCallBack = () => {
			LLState_Lobby lobby = LocationEntityBase<BackGroundFrame>.getInstance().getStateInstance<LLState_Lobby>();

			// Hides the panel only when the lobby's current child state name does not end with
			// this root's name, so the panel of the active state stays visible.
			if(!LLState_Base<Lobby>.currentChildState.ToString().EndsWith(LoadUri.getRootTransform(transform).name)){
				hidden();
			}
		};
		// Returns true only after progress has finished and counter has passed countok. With
		// countok 10, the finished checks where counter was 0 through 10 return false, so the
		// twelfth finished check is the first to return true.
		System.Func<bool> OKF = () =>{
			if(target.isProgressFinish){
				if(counter++ > countok){
					return true;
				}
			}
			return false;	
		};
		// The queue is keyed by this object's hash code string.
		QueboxCollection.createQueboxAndAddQue(GetHashCode().ToString(), OKF, hiddenCallBack);
	}
	public void hidden(){
		// Plays the hidden tween only while the root object is active.
		if (LoadUri.getRootTransform(transform).gameObject.activeSelf)
			StartCoroutine(Play(Hidden(),false));
	}

	public void setActive(bool bl,System.Action callback = null){
		#region SYNC START
		lock(instance_collection)
		{
			// Each call replaces CallbackAction, so a callback from an earlier unfinished call no
			// longer runs; a null callback becomes an empty delegate.
			CallbackAction = callback??delegate{};
			if(instance == null || !instance.gameObject.activeSelf || !LoadUri.getRootTransform(instance.transform).gameObject.activeSelf){
                Debug.LogWarning("setActive stoped ...{0}", this);
				return;
            }
			#endregion
			instance.gameObject.SetActive(true);
			if(bl){
				instance.StartCoroutine (instance.Play (instance.Enable(), bl));
			}
			else{
				instance.StartCoroutine(instance.Play(instance.Disable(),bl));
			}
#region SYNC START
		}
#endregion

	}


    GameObject tween_target { get; set; }
	protected override IEnumerator Play(NGUIUtil_TweenController.Setting setting,bool tomasking = false){
		
		// This closure is appended after the caller's callback. When instance is this object, the
		// caller's code runs first and the mask and UIPanelStatic are restored afterward.
		CallbackAction += () => {
			LPDNGUI.UIPanelStatic(tween_target,true);
			ScreenMaskController.setActive(false, GetHashCode().ToString());
		}; 
        // For a root named after Lobby_Dungeon, the parent object becomes panelObject, which
        // GetSetting then uses as the fade target.
        if (LoadUri.getRootTransform(base.transform).name == typeof(Lobby_Dungeon).ToString())
        {
            panelObject = ((Transform)base.transform.parent).gameObject;
        }
		tween_target = LoadUri.getRootTransform(setting.target.transform).gameObject;
        LPDNGUI.UIPanelStatic(tween_target,false);
        // The mask is keyed by this object's hash code, the same key the callback uses to release
        // it.
        ScreenMaskController.setActive(true, GetHashCode().ToString());
		// The string names the method called when the tween ends; the coroutine itself finishes at
		// once.
		NGUIUtil_TweenController.Begin(setting,"OnPlayCallBack");
        yield break;
	}
    GameObject panelObject { get; set; }
    protected virtual void OnPlayCallBack()
    {
        if (CallbackAction != null)
        {
            CallbackAction();
        }
    }

	protected override DialogSetting GetSetting (int index)
	{
		DialogSetting setting = new DialogSetting();
		setting.target = this.gameObject;
		// Falls back to the root object when no panelObject has been set.
		setting.alpha_target = panelObject ?? LoadUri.getRootTransform(transform).gameObject;
		setting.tween_movetime = tween_movetime[index];
		setting.tween_scale = tween_scale[index];
		setting.tween_alpha = tween_alpha[index];
		setting.pos = pos[index];
		setting.tween_type = tween_type[index];
		return setting;
	}


}
