/*
 * Cross-fades from one panel to another as a chain of four tweens. setActive wraps each panel in
 * nested anchor objects, one controller per tween, and queues the follow-up steps in a list. Each
 * tween's completion callback takes the next step off the queue, and that step removes its own
 * anchor and starts the next tween. The order is: from shown, from hidden and deactivated, to
 * activated and hidden, to shown, then a panel refresh before the caller's callback runs.
 */
using UnityEngine;
using System.Collections;
using System;
using ECM.Extensions;
using System.Linq;
using System.Collections.Generic;
using ECC_ControllBase;

public class PanelChangeController : ECC_ControllBase.DialogController
{
	/// <summary>
	/// Index 0 and 1 pick the two tween settings in GetSetting; with these values index 0 runs 0.3
	/// s at full alpha and index 1 runs 0.1 s at zero alpha. These arrays are static and shared by
	/// every instance.
	/// </summary>
	public static float[] tween_movetime = { 0.3f,  0.1f };
	public static float[] tween_alpha    = { 1.0f,  0.0f };
	public static Vector3[] tween_scale  = { Vector3.one,  Vector3.one};
	public static Vector3[] pos  = { Vector3.zero, Vector3.zero };
	public static iTween.EaseType[] tween_type = { iTween.EaseType.easeInOutCubic, iTween.EaseType.easeInOutCubic };
	
	private GameObject origin_target;
	
	public static void setActive(GameObject from, GameObject to, Action callback = null)
	{
		Func<GameObject, GameObject, PanelChangeController> addController =
			(controller, target) =>
				controller.AddComponent<PanelChangeController>().setTarget(target);
				
		// Each call inserts a new object between the target and its current parent, copying the
		// target's local position and scale, so three calls for one target nest three anchors with
		// the latest innermost.
		Func<GameObject, PanelChangeController> createAnchor =
			target => {
				GameObject anchor = new GameObject(":twween@"+target.name);
				anchor.transform.parent = target.transform.parent;
				anchor.transform.localScale = target.transform.localScale;
				anchor.transform.localPosition = target.transform.localPosition;
				target.transform.parent = anchor.transform;
				return addController(anchor, target);
			};
		
		// Snaps the target to its anchor's origin, moves it to the anchor's parent and destroys
		// the anchor; because anchors are nested they must be removed innermost first, which is
		// the order the queued steps follow.
		Action<PanelChangeController> deleteAnchor =
			target => {
				GameObject target_anchor = target.gameObject;
				target.origin_target.transform.localPosition = Vector3.zero;
				target.origin_target.transform.localScale = Vector3.one;
				target.origin_target.transform.parent = target.transform.parent;
				UnityEngine.GameObject.Destroy (target_anchor.gameObject);
			};
		
		
		
		var root = BackGroundFrame.getInstance();
		
		PanelChangeController anchor_to = createAnchor(to);
		PanelChangeController anchor_from = createAnchor(from);
		
		PanelChangeController contr_to_act = createAnchor(to);
		PanelChangeController contr_to_ini = createAnchor(to);
		
		PanelChangeController contr_from_act = createAnchor(from);
		PanelChangeController contr_from_ini = createAnchor(from);
		
		List<Action> actions = new List<Action>();
		
		// Takes the front step off the queue; each tween claims its callback only as it starts, so
		// the five queued steps are handed out in the order they were added.
		Func<Action> getCallbackAction = () => {
			Action action = actions[0];
			actions.RemoveAt(0);
			return action;
		};
		
		actions.Add(
			()=> {
				deleteAnchor(contr_from_ini);
				contr_from_act.CallbackAction += getCallbackAction();
				root.StartCoroutine(contr_from_act.Play(contr_from_act.Disable(), false));
			});
			
		actions.Add(
			()=> {
				deleteAnchor(contr_from_act);
				
				contr_from_act.origin_target.SetActive(false);
				
				contr_to_ini.origin_target.SetActive(true);
				
				contr_to_ini.CallbackAction += getCallbackAction();
				root.StartCoroutine(contr_to_ini.Play(contr_to_ini.Hidden(), false));
			});
			
		actions.Add(
			()=> {
				deleteAnchor(contr_to_ini);
				contr_to_act.CallbackAction += getCallbackAction();
				root.StartCoroutine(contr_to_act.Play(contr_to_act.Enable(), false));
			});
			
		// Last step: the caller's callback, now at the front of the queue, is chained with removal
		// of the two outermost anchors and handed to the panel refresh of the original parent.
		actions.Add(
			()=> {
				deleteAnchor(contr_to_act);
				
				Action action = getCallbackAction();
				action += () => {
					deleteAnchor(anchor_from);
					deleteAnchor(anchor_to);
				};
				
				LPDNGUI.refreshUIPanelStatic(anchor_to.transform.parent.gameObject, action);
				
			});
		// An empty delegate keeps the queue at five entries when no callback is given, so the
		// fifth dequeue in the last step always finds an entry.
		actions.Add( callback ?? delegate { } );
		
		contr_from_ini.origin_target.SetActive(true);
		contr_from_ini.CallbackAction += getCallbackAction();
		root.StartCoroutine(contr_from_ini.Play(contr_from_ini.Unconcealed(), false));
	}
	
	public PanelChangeController setTarget(GameObject target)
	{
		origin_target = target;
		return this;
	}
	
	void Awake()
	{
		
	}
	
	void Start () {
		
		
	}
	
	protected override IEnumerator Play( ECC_ControllBase.NGUIUtil_TweenController.Setting setting, bool tomasking = false )
	{
		// Added before tween_target is set, but the lambda reads the property when it runs, so it
		// sees the root assigned two lines below.
		CallbackAction += () => {
			LPDNGUI.UIPanelStatic(tween_target, true);
		};
		
		tween_target = LoadUri.getRootTransform( setting.target.transform ).gameObject;
		LPDNGUI.UIPanelStatic(tween_target, false);
		// OnPlayCallBack is named here as the tween's completion callback.
		NGUIUtil_TweenController.Begin(setting, "OnPlayCallBack");
		
		yield break;
	}
	
	public GameObject tween_target
	{get;set;}
	
	public System.Action CallbackAction
	{get;set;}
	
	void OnPlayCallBack()
	{
		try
		{
			if(CallbackAction != null){ CallbackAction(); }
			CallbackAction = null;
			
			// Removes only this component; the anchor object itself is destroyed by deleteAnchor
			// in the queued steps.
			Destroy( this );
			
		}
		catch(System.Exception e)
		{
			var setting = GetSetting(0);
			Debug.LogError("Exception!\n"+
				"----------------------\n"+
				"{0}\n"+
				"----------------------\n"+
				"{1}", setting.target, e);
		}
	}
	
	protected override DialogSetting GetSetting(int index)
	{	
		DialogSetting setting = new DialogSetting();
		setting.target = gameObject;
		setting.alpha_target = gameObject;
		setting.tween_movetime = tween_movetime[index];
		setting.tween_scale = tween_scale[index];
		setting.tween_alpha = tween_alpha[index];
		setting.pos = pos[index];
		setting.tween_type = tween_type[index];
		
		return setting;					
	}
	
	
}
