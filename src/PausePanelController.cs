/*
 * Shows and hides a single pause panel through tweens, keeping a static reference to the last
 * awakened instance. Showing sets the panel's alpha at once, repositions its grid and plays the
 * Enable tween; hiding plays Disable and deactivates the object once that tween ends. The
 * coroutine is hosted on BackGroundFrame, and Play picks the completion step from the flag passed
 * with it.
 */
using UnityEngine;
using System.Collections;
using System;
using ECM.Extensions;
using System.Collections.Generic;
using ECC_ControllBase;

public class PausePanelController : ECC_ControllBase.DialogController
{
	public static float[] tween_movetime = { 0.2f,  0.2f };
	public static float[] tween_alpha    = { 1.0f,  0.0f };
	public static Vector3[] tween_scale  = { Vector3.one,  new Vector3(1, 1, 1) };
	public static Vector3[] pos = { Vector3.zero, Vector3.zero };
	public static iTween.EaseType[] tween_type = { iTween.EaseType.easeInOutQuart, iTween.EaseType.easeInOutQuart };
	
    public UIPanel panel;
    public static PausePanelController getInstance()
    {
        return instance;
    }

    private static PausePanelController instance;
    // Use this for initialization
    void Awake()
    {
        PausePanelController.instance = this;

        this.panel = this.gameObject.GetComponentInChildren<UIPanel>();
        if (panel)
        {
            // Starts invisible; setActive sets alpha directly before each tween.
            this.panel.alpha = 0f;
        }
    }

    void Start()
    {
    }

    void Loaded()
    {
        Debug.Log("PausePanelController.loaded");
        // Hides the panel through the same path as a normal close.
        this.setActive(false);
    }

    public static bool IsActiveDialog { get { return PausePanelController.instance.gameObject.activeSelf; } }

    public void hidden()
    {
        // Unlike setActive, this deactivates the object right after starting the Hidden tween,
        // without waiting for it to end.
        NGUIUtil_TweenController.Begin(PausePanelController.instance.Hidden(), string.Empty);
		this.gameObject.SetActive(false);
    }

    public void setActive(bool bl)
    {
        Debug.Log("bl {0}. {1}", bl, PausePanelController.instance);
        if (PausePanelController.instance == null) return;
        // Activated even when hiding, so the Disable tween runs on an active object before the
        // completion step switches it off.
        PausePanelController.instance.gameObject.SetActive(true);
        if( this.panel )
        {
	        if (bl)
	        {
	            this.panel.alpha = 1.0f;
	        }
	        else
	        {
	            this.panel.alpha = 0.0f;
	        }
        }

        if (bl)
        {
            var grid = this.gameObject.GetComponentInChildren<UIGrid>();
            if (!grid)
            {
                // With no UIGrid among the children one is added to this object, so the reposition
                // below still has a target.
                grid = this.gameObject.AddComponent<UIGrid>();
            }

            grid.repositionNow = true;
        }
        // bl is passed as tomasking, so only a hide (false) deactivates the target after its
        // tween.
        BackGroundFrame.getInstance().StartCoroutine(PausePanelController.instance.Play(bl ? PausePanelController.instance.Enable() : PausePanelController.instance.Disable(), bl));
    }

    protected override IEnumerator Play(NGUIUtil_TweenController.Setting setting, bool tomasking = false)
    {
		// Assignment replaces any earlier completion step instead of adding to it.
		CallbackAction = () => {
			if(!tomasking) setting.target.SetActive(false);
		};
		
		NGUIUtil_TweenController.Begin(setting, "OnPlayCallBack");
		
		yield break;
	}
	
	private System.Action CallbackAction
	{get;set;}
	
	void OnPlayCallBack()
	{
		if(CallbackAction != null){ CallbackAction(); }
	}
	
	protected override DialogSetting GetSetting(int index)
	{	
		DialogSetting setting = new DialogSetting();
		setting.target = gameObject;
		setting.tween_movetime = tween_movetime[index];
		setting.tween_scale = tween_scale[index];
		setting.tween_alpha = tween_alpha[index];
		setting.pos = pos[index];
		setting.tween_type = tween_type[index];
		
		return setting;					
	}

}
