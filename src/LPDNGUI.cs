/*
 * Configures NGUI components on a freshly loaded prefab from the string-valued settings of a
 * UriElement. Ready stores the parent transform and element. Execute then takes the new prefab,
 * fills the base's component cache once, runs the Attach_ steps in a fixed order, and finishes by
 * registering panels whose widgetsAreStatic flag it manages. Static helpers clear that flag around
 * a reposition and run queued actions spaced by waits. Attach_UIPanel_Fader fades a panel in and
 * out with Timer components while holding a screen mask. NGUIEventOrder routes a trigger name to
 * the matching delegate list, and two VALVORIADefault subclasses extend its post step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KeyValue = System.Collections.Generic.KeyValuePair<string,string>;

public class LPDNGUI : ILoadPrefabsDecorator
{
	private static readonly float stack_actions_interval = 0.01f;
	/// <summary>
	/// Shared by every decorator instance. It holds the hash codes of panels that were loaded with
	/// widgetsAreStatic on, and UIPanelStatic only touches panels found here.
	/// </summary>
	private static List<int> widgetsAreStaticList = new List<int>();

    /// <summary>
    /// Must run before Execute, because every Attach_ step reads element and some read
    /// parent_transform.
    /// </summary>
    public override ILoadPrefabsDecorator Ready(Transform _parent_transform, UriElement _element)
    {
        parent_transform = _parent_transform;
        element = _element;

        preAction();
        return this;
    }

    public override ILoadPrefabsDecorator Execute(GameObject _newpref)
    {
    	newpref = _newpref;
    	
    	// The component cache is built only on the first Execute, so later calls reuse the
    	// components found then.
    	if(Components.Count == 0){
    		InitComponents(newpref);
    	}

    	// Attach_UIPanel runs first, and postAction runs after all Attach_ steps so it sees any
    	// panels added or configured by them.
    	Attach_UIPanel();
        Attach_UIButton();
        Attach_UIToggle();
        Attach_UIButtonMessage();
        Attach_UILabel();
        Attach_UIAnchor();
        Attach_UISprite();
        Attach_UIGrid();
        Attach_UILocalize();
        Attach_UICollider();
        Attach_UIPlaySound();

        postAction();
        return this;
    }

    void preAction()
    {
    }

    void postAction()
    {
    	// A null setting falls back to the loader default. Any other value goes through
    	// bool.Parse, which accepts "true"/"false" in any case and throws on anything else.
    	bool widgetsAreStatic = element.UIPanel_widgetsAreStatic == null ? LoaderSetting.instance.NGUI_Default_WidgetAreStatic : bool.Parse(element.UIPanel_widgetsAreStatic);
    	if(widgetsAreStatic){
			foreach(var uiPanel in GetComponentsInChildren<UIPanel>(true)){
				widgetsAreStaticList.Add(uiPanel.GetHashCode());
			}
    	}

    	// Only registered panels inside newpref are changed. When the flag is false nothing new is
    	// registered, but panels registered by earlier loads that sit under newpref are set to
    	// false.
    	UIPanelStatic(newpref, widgetsAreStatic);
    }

    /// <summary>
    /// Searches inactive children too and does nothing for a null target. A panel missing from
    /// widgetsAreStaticList keeps its current flag.
    /// </summary>
    public static void UIPanelStatic(GameObject target, bool flag)
    {
    	if(target != null){
    		foreach(var uiPanel in target.GetComponentsInChildren<UIPanel>(true)){
    			if(widgetsAreStaticList.Contains(uiPanel.GetHashCode())){
    				uiPanel.widgetsAreStatic = flag;
    			}
    		}
    	}
    }

    /// <summary>
    /// Coroutine: turns off widgetsAreStatic on panels that had it, so a reposition is not frozen
    /// by static widgets. It waits interval, repositions, waits interval again, and then restores
    /// the flag only on the panels it changed. For example, with interval 0.1 the flag is off for
    /// about 0.2 s.
    /// </summary>
    public static IEnumerator UIPanelStaticRefresh(GameObject target, Action repositionAction, float interval)
    {
    	Dictionary<int, bool> changeList = new Dictionary<int, bool>();
    	if(target != null){
    		foreach(var p in target.GetComponentsInChildren<UIPanel>(true)){
    			if(p.widgetsAreStatic){
    				p.widgetsAreStatic = false;
    				// Only the keys matter. The stored value is never read.
    				changeList.Add(p.GetHashCode(), true);
	    		}
	    	}
		}
    	yield return new WaitForSeconds(interval);
    	repositionAction();
    	yield return new WaitForSeconds(interval);
    	// The target may have been destroyed during the waits; Unity's null check then skips the
    	// restore.
    	if(target != null){
    		foreach(var p in target.GetComponentsInChildren<UIPanel>(true)){
    			if(changeList.ContainsKey(p.GetHashCode())){
    				p.widgetsAreStatic = true;
    			}
    		}
    	}
    }

    /// <summary>
    /// Ignores target and only runs the action, without touching the static flags.
    /// </summary>
    public static void refreshUIPanelStatic(GameObject target, Action repositionAction)
    {
    	repositionAction();
    }

    /// <summary>
    /// Runs each action in order with a wait after each, including after the last one. An empty
    /// list ends at once.
    /// </summary>
    public static IEnumerator stackActions(List<Action> actions, float interval)
    {
    	foreach(var act in actions){
    		act();
    		yield return new WaitForSeconds(interval);
    	}
    }

    public static UIEventTrigger AddEventTrigger(GameObject btn_gobj, MonoBehaviour target, string methodName, string trigger="onClick")
    {
    	var eventtrigger = btn_gobj.GetComponent<UIEventTrigger>();
    	if(eventtrigger == null){
 			eventtrigger = btn_gobj.AddComponent<UIEventTrigger>();
    	}
 		
		// The trigger name is lowercased before parsing, so the default "onClick" maps to
		// Trigger.onclick. An unknown name makes Enum.Parse throw.
		var p = new NGUIEventOrder(eventtrigger, btn_gobj, trigger, target, methodName);

		var d = p.Set();
		Logger.SetLogEventTrigger(eventtrigger, btn_gobj.name);
		return eventtrigger;
    }

    void Attach_UIButton()
    {
    	// Disabling also overwrites defaultColor with disabledColor, so the button keeps the
    	// disabled look if it is enabled again later.
    	if(element.UIButton_isEnabled != null)
    	{
			bool flag = bool.Parse(element.UIButton_isEnabled);
			foreach(var btn in GetComponentsInChildren<UIButton>(true)){
				if(!flag){
					btn.defaultColor = btn.disabledColor; // ボタンのデフォルトカラー変更（disabledと同色にして見た目を変更する）
				}
				btn.isEnabled = flag;
			}
    	}
        if (element.UIImageButton_isEnabled != null)
        {
            var imgButton = GetComponentInChildren<UIImageButton>();
            if(imgButton == null){
            	imgButton = this.AddComponent<UIImageButton>();
            }
            imgButton.isEnabled = bool.Parse(element.UIImageButton_isEnabled);
        }
    }

    void Attach_UIButtonMessage()
    {
        // Any of these settings needs a receiver component, so it is resolved once here and shared
        // by every delegate added below.
        if((element.UIButtonMessage != null || element.APEvent != null
            || element.UIInput_methodName != null
            || element.UIPopupList_methodName != null
            || element.UIButton_ToggleChange != null || element.UIButtonMessage_OpenURL != null))
        {
            if(element.APEvent == null){
                // Writes the chosen type name back into element, so later uses of this element
                // reuse the same receiver type.
                element.APEvent = LoadUri.getTypeAPEvent(parent_transform).ToString();
            }

            // Looks the component up by type name and adds it under that name when it is missing.
            var objAP = this.GetComponent(element.APEvent) as MonoBehaviour;
            if (objAP == null){
				objAP = this.AddComponent(element.APEvent) as MonoBehaviour;
			}
			
            if (element.UIButtonMessage != null || element.UIButtonMessage_OpenURL != null)
            {
                // A missing trigger setting means onclick.
                Func<string, string> setName = (name) => {
				    return (name == null ? NGUIEventOrder.Trigger.onclick.ToString() : name);
				};

				var eventtrigger = this.GetComponent<UIEventTrigger>();
                if (eventtrigger == null){
                    eventtrigger = this.AddComponent<UIEventTrigger>();
            	}

            	// When an OpenURL setting is present, the URL is stored in a newly added Holder
            	// and the handler name is replaced with the shared OpenURL method, whatever
            	// UIButtonMessage says.
            	Func<UriElement, string> checkAndOverwrite = (el) => {
                    string methodname = el.UIButtonMessage;
                    if(element.UIButtonMessage_OpenURL != null)
                    {
                        var holder = this.AddComponent<Holder>();
                        holder.entries = new Dictionary<Holder.Keys, object>(){ {Holder.Keys.OpenURL, element.UIButtonMessage_OpenURL} };
                        methodname = AttachPrefabEvent_Base.methodname_OpenURL;
                    }
            		return methodname;
            	};
    			// newpref is passed as the NGUIEventOrder target object, which is where a
    			// UILongPressEvent gets added for long-press triggers.
    			var p = new NGUIEventOrder(eventtrigger, newpref, setName.Invoke(element.UIButtonMessage_Trigger), objAP, checkAndOverwrite.Invoke(element));
				var d = p.Set();
				Logger.SetLogEventTrigger(eventtrigger, newpref.name);
            }

            // Input
            if(element.UIInput_methodName != null){
            	var input = GetComponentInChildren<UIInput>();
	            if(input == null){
	            	input = this.AddComponent<UIInput>();
	            }
	            input.onSubmit.Add(new EventDelegate(){ methodName=element.UIInput_methodName, target=objAP });
            }

            // PopupList
	        if(element.UIPopupList_methodName != null)
	        {
	            var popup_list = GetComponentInChildren<UIPopupList>();
	            if(popup_list == null){
	                popup_list = this.AddComponent<UIPopupList>();
	            }
	            popup_list.onChange.Add(new EventDelegate(){ methodName=element.UIPopupList_methodName, target=objAP });
	        }

            // Toggle
	        if(element.UIButton_ToggleChange != null)
 	        {
	            // Unlike input and popup list, a missing toggle is not created, so the setting is
	            // silently ignored.
	            var toggle = GetComponentInChildren<UIToggle>();
	            if(toggle != null){ 
	                toggle.onChange.Add(new EventDelegate(){ methodName=element.UIButton_ToggleChange, target=objAP });
	            }
	        }
        }
    }

    void Attach_UIToggle()
    {
        // The toggle's group: of the toggles in one group only one is on.
        if (element.UIToggle_group != null)
        {
            var toggle = GetComponentInChildren<UIToggle>();
            if (toggle == null){
                toggle = this.AddComponent<UIToggle>();
            }
            // int.Parse throws on a non-integer group.
            toggle.group = int.Parse(element.UIToggle_group);
        }
    }

    void Attach_UILabel()
    {
        if (element.UILabel != null || element.UILabel_fontSize != null)
        {
            var label = GetComponentInChildren<UILabel>();
            if(label == null){
                label = this.AddComponent<UILabel>();
            }

            // The text is assigned even when only a font size was given.
            label.text = element.UILabel;
            if(element.UILabel_fontSize != null){
                label.fontSize = int.Parse(element.UILabel_fontSize);
            }
        }
    }

    void Attach_UIAnchor()
    {
        // Zero offsets count as unset, so an explicit zero offset cannot be requested, and zero
        // values never overwrite what the prefab already has.
        if (element.UIAnchor != null || element.UIAnchor_relativeOffset!=Vector3.zero
            || element.UIAnchorOffset!=Vector3.zero || element.UIAnchor_RunOnlyOnce!=null
            || element.UIAnchor_uiCamera != null)
        {
            // Gets or adds the anchor on each call. Only the first call can add one, and later
            // calls return that same component.
            Func<UIAnchor> hub = () => {
                var anchor_inner = this.GetComponent<UIAnchor>();
	            if(anchor_inner == null){
	                anchor_inner = this.AddComponent<UIAnchor>();
	            }
                return anchor_inner;
            };

            Func<string, UIAnchor.Side> getSide = (name) => {
            	// A null side name means Center.
            	var side = MyRefretion.parseEnum<UIAnchor.Side>(name == null ? UIAnchor.Side.Center.ToString() : name);

            	return side;
            };
            hub().side = getSide(element.UIAnchor);



            if(element.UIAnchor_relativeOffset != Vector3.zero){
                hub().relativeOffset = element.UIAnchor_relativeOffset;
            }
            
            if(element.UIAnchorOffset != Vector3.zero){
                hub().pixelOffset = element.UIAnchorOffset;
            }
            
            if(element.UIAnchor_RunOnlyOnce != null){
                hub().runOnlyOnce = bool.Parse(element.UIAnchor_RunOnlyOnce);
                hub().enabled = true;
            }
            if(element.UIAnchor_PanelContainer != null){
                // Any non-null value clears the container; the setting's content is not used.
                hub().container = null;
            }
            if(element.UIAnchor_uiCamera != null){
                // GameObject.Find matches by name among active objects only. If nothing matches,
                // uiCamera is left as it was.
                var o = GameObject.Find(element.UIAnchor_uiCamera);
                if(o != null){
                   hub().uiCamera = o.GetComponentInChildren<Camera>();
                }
            }
            else{
                hub().uiCamera = _parentCamera(mTransform);
            }
        }

        // Runs even when no anchor setting was given. An anchor with neither camera nor container
        // gets the camera that renders newpref's layer.
        UIAnchor anchor_check = this.GetComponent<UIAnchor>();
		if (anchor_check != null && anchor_check.uiCamera == null && anchor_check.container == null)
        {
			anchor_check.uiCamera = NGUITools.FindCameraForLayer(newpref.layer);
		}
    }

    /// <summary>
    /// When a panel is found in the children, depth and alpha go to that panel and the per-widget
    /// settings (color, pivot, dimensions) are skipped.
    /// </summary>
    void Attach_UISprite()
    {
        Func<UIPanel> hub = () => {
            return this.GetComponentInChildren<UIPanel>();
        };

        if(hub() != null)
        {
            if(element.UIWidget_Depth != null){
                // Depth is added, not assigned: a panel at depth 3 with UIWidget_Depth "2" ends at
                // 5, and applying it again adds another 2.
                hub().depth += int.Parse(element.UIWidget_Depth);
            }
            if(element.UIWidget_Alpha != null){
                hub().alpha = float.Parse(element.UIWidget_Alpha);
            }
        }
        else
        {
            Func<UIWidget[]> hub_wg = () => {
                return this.GetComponentsInChildren<UIWidget>(true);
            };
            var widgets = hub_wg();
            foreach(var widget in widgets)
            {
                if (element.UISprite_Color != null)
                {
                    widget.color = ILoadJsonsUserConverter.ParseColor(element.UISprite_Color);
                }
                if (element.UIWidget_Depth != null)
                {
                    widget.depth += int.Parse(element.UIWidget_Depth);
                }
                if (element.UIWidget_Alpha != null)
                {
                    widget.alpha = float.Parse(element.UIWidget_Alpha);
                }
                if (element.UIWidget_Pivot != null)
                {
                    widget.pivot = MyRefretion.parseEnum<UIWidget.Pivot>(element.UIWidget_Pivot);
                }
                // x and y are truncated to int and z is ignored, so (120.7, 40.2, 0) gives a 120
                // by 40 widget.
                if (element.UIWidget_Dimentions != null)
                {
                    var dim = ILoadJsonsUserConverter.ParseVector3(element.UIWidget_Dimentions);
                    widget.width = (int)dim.x;
                    widget.height = (int)dim.y;
                }
            }
        }
    }

    void Attach_UIGrid()
    {
        // The grid is only looked up or created when a grid setting is present, because hub is
        // only called inside those branches.
        Func<UIGrid> hub = () => {
            var grid = GetComponentInChildren<UIGrid>();
            if (grid == null){
                grid = this.AddComponent<UIGrid>();
            }
            return grid;
        };

        Func<string, UIGrid.Arrangement> setName = (name) => {
            var ar = MyRefretion.parseEnum<UIGrid.Arrangement>(name);
            return ar;
        };

        if (element.UIGrid_Arrangement != null){
            hub().arrangement = setName.Invoke(element.UIGrid_Arrangement);
        }

        if(element.UIGrid_Cell != null){
            // The vector packs three values: x and y are the cell size and z is truncated into
            // maxPerLine. For example, (100, 50, 4) gives 100×50 cells, four per line.
            var cell = MyRefretion.convertVector3(element.UIGrid_Cell);
            hub().cellWidth = cell.x;
            hub().cellHeight = cell.y;
            hub().maxPerLine = (int)cell.z;
        }
    }
    
    void Attach_UILocalize()
    {
        if(element.UILocalize != null){
            var localize = GetComponentInChildren<UILocalize>();
            if(localize == null){
                localize = this.AddComponent<UILocalize>();
            }
            localize.key = element.UILocalize;
        }
    }

    void Attach_UICollider()
    {
        if (element.UIBoxCollider != null)
        {
            var box = GetComponentInChildren<BoxCollider>();
            if (box == null){
                box = this.AddComponent<BoxCollider>();
            }
            // Only the size is set; the collider's center stays as it was.
            box.size = MyRefretion.convertVector3(element.UIBoxCollider);
        }
    }
    
    void Attach_UIPlaySound()
    {
    	// Without an audio manager, no sound component is added at all.
    	if(AudioManager2.Instance == null) return;

        // True when the object has a BoxCollider together with a button, button-scale, toggle or
        // panel. Such objects get the default click sound when no explicit sound is set.
        var isColliderOnly = false;
        if(GetComponent<BoxCollider>() != null){
        	if(GetComponent<UIButton>() != null || GetComponent<UIButtonScale>() != null
        		|| GetComponent<UIToggle>() != null || GetComponent<UIPanel>() != null)
            isColliderOnly = true;
        }

        if( element.UIPlaySound != null ){
            
	        var sound = GetComponent<UIPlaySound>();
	        if (sound == null){
	            sound = this.AddComponent<UIPlaySound>();
	        }

			// A null or empty bundle name falls back to the shared SE bundle.
			var asset_name = string.IsNullOrEmpty(element.UIPlaySound_assetbundle) ? LoaderSetting.sound_asset_se : element.UIPlaySound_assetbundle;
	        sound.audioClip = new FactoryAssetFromAssetBundle<AudioClip>().load(asset_name, element.UIPlaySound);
	        AudioManager2.Instance.AddAudio(AudioManager2.eKind.SE, sound);
	        
		}
        else if( isColliderOnly ){
            var default_asset_name = LoaderSetting.sound_asset_preload;
			// The default clip is only attached when the preload bundle is listed in the download
			// table.
			if(AssetBundleDLFromXML.instance.table(default_asset_name) != null){
				var sound = GetComponent<UIPlaySound>();
		        if (sound == null){
		            sound = this.AddComponent<UIPlaySound>();
		        }
		        sound.audioClip = new FactoryAssetFromAssetBundle<AudioClip>().load(default_asset_name, LoaderSetting.sound_asset_se_defaultclip);
		        AudioManager2.Instance.AddAudio(AudioManager2.eKind.SE, sound);
	        }
		}
    }

	/// <summary>
	/// Walks up the hierarchy and returns null when no camera is found up to the root.
	/// </summary>
	Camera _parentCamera(Transform t)
    {
        var cam = t.GetComponentInParent<Camera>();
        if(cam == null && t.parent != null){
            return _parentCamera(t.parent);
        }
        return cam;
    }

    void Attach_UIPanel()
    {
    	// Written as a negated comparison, so zero, negative and NaN fade times all skip the
    	// fader.
    	if(!(element.UIPanel_FadeTime > 0f)) return;

        // Objects that have an Animator, no panel, or no location entity get no fader.
        if(GetComponent<Animator>()) return;
        
        var panel = GetComponent<UIPanel>();
        if(!panel) return;

        var location = LoadUri.getLocation(newpref);
        if(!location) return;

        var fader = this.AddComponent<Attach_UIPanel_Fader>();

        fader.location = location;
        fader.panel = panel;
        fader.time = element.UIPanel_FadeTime;
        // The delay before fading in equals the fade duration.
        fader.starttime = element.UIPanel_FadeTime;//startTime なし
        fader.isStop = element.UIPanel_FadeStop;
		fader.Init();
    }
}

/// <summary>
/// Fades a UIPanel's alpha with tweens that start from Timer callbacks, and holds a named screen
/// mask while fading in.
/// </summary>
public class Attach_UIPanel_Fader : MonoBehaviour
{
    public ILocationEntity location;
    public UIPanel panel;
    public float time;
    public float starttime;
    public float closetime;
    /// <summary>
    /// When true, Init leaves the panel hidden and fading waits for the next OnEnable.
    /// </summary>
    public bool isStop = true;//default

    /// <summary>
    /// Set while a fade-in is running so a quick re-enable does not restart it. It is cleared by a
    /// timer after twice the fade time.
    /// </summary>
    public bool onBrock;
    public bool inited;

    private Timer currenttimer;
    private Timer onBrocktimer;
    private Timer screenmasktimer;
    
    /// <summary>
    /// Cancels any pending fade or unblock timer and removes all tweeners in active children, so no
    /// old fade keeps changing alpha.
    /// </summary>
    void ResetTimer()
    {
        if(currenttimer)
        {
            DestroyImmediate(currenttimer);
        }
        currenttimer = null;

        if(onBrocktimer)
        {
            DestroyImmediate(onBrocktimer);
        }
        onBrocktimer = null;

        //stop tweens
        foreach(var tweener in GetComponentsInChildren<UITweener>()){
            DestroyImmediate(tweener);
        }
    }
    public void Init()
    {
        if(isStop){
            ScreenMask(false);
            panel.alpha = 0f;
        }
        else {
            // ScreenMask(true) has to come before the timer below, because it calls ResetTimer,
            // which would destroy a timer created earlier.
            ScreenMask(true);
            panel.alpha = 0f;
            ResetTimer();
		    currenttimer = gameObject.AddComponent<Timer>();
		    // The Timer gets a condition on the location's progress, a 0.01 interval and a
		    // callback that marks the fader inited and fades alpha to 1 over time.
		    currenttimer.WaitForCallback(()=>{ 
	                return !location.isProgressFinish;
	            },0.01f, ()=>{
                        inited = true;
                        NGUIUtil_TweenController.BeginTween(panel.gameObject, time, 1f, UITweener.Method.Linear, null);
	        });
        }
    }

	/// <summary>
	/// Unity calls this during AddComponent on an active object, before panel is assigned. The
	/// panel check then skips the fade, but the mask is still turned on.
	/// </summary>
	void OnEnable()
    {
        if(onBrock)return;
        ScreenMask(true);

        if(this && panel && panel.alpha != 1f)
        {
            inited = true;

            panel.alpha = 0f;
            ResetTimer();
            
            currenttimer = gameObject.AddComponent<Timer>();
            // With time 0.5, the fade-in starts 0.5 s after enabling and lasts 0.5 s. onBrock then
            // blocks re-entry for 1 s.
            currenttimer.WaitForCallback(starttime, () => {
                    if(this && panel && panel.alpha != 1f && panel != null && panel.gameObject != null){
                        NGUIUtil_TweenController.BeginTween(panel.gameObject, time, 1f, UITweener.Method.Linear, null);
                    }
                    return;
                }
            );

            onBrocktimer = gameObject.AddComponent<Timer>();
            onBrocktimer.WaitForCallback(time*2f, () => {
                onBrock = false;
                return;
            });
                                                
            onBrock = true;
        }
	}

    /// <summary>
    /// Hides the panel so the next enable starts from zero alpha, releases the mask, and clears the
    /// block.
    /// </summary>
    void OnDisable()
    {
        if(panel){
            panel.alpha = 0f;
        }
        ScreenMask(false);
        onBrock = false;
    }

    void OnDestroy()
    {
        ScreenMask(false);
    }

    /// <summary>
    /// The mask is released after time seconds, even if the fade is still running. ResetTimer here
    /// also cancels pending fade timers and tweens.
    /// </summary>
    private void ScreenMaskCloseTimer()
    {
        ResetTimer();
        if(screenmasktimer)DestroyImmediate(screenmasktimer);
        screenmasktimer = gameObject.AddComponent<Timer>();
        screenmasktimer.WaitForCallback(time, () => {
            ScreenMask(false);
            return;
        });
    }

    private void ScreenMask(bool flag)
    {
        // The key is the object name plus instance ID, so each fader turns its own mask request on
        // and off.
        ScreenMaskController.setActive(flag, string.Format("{0}@{1}", name, GetInstanceID()));
        if(flag){
        	ScreenMaskCloseTimer();
        }
    }

    /// <summary>
    /// After closetime (0 unless set) it fades alpha to 0 over time. The object itself stays
    /// active.
    /// </summary>
    public void Close()
    {
        if(this && panel)
        {
            inited = true;

            ResetTimer();
            currenttimer = gameObject.AddComponent<Timer>();
            currenttimer.WaitForCallback(closetime, () => {
                    if(this && panel && panel.gameObject != null){
                        NGUIUtil_TweenController.BeginTween(panel.gameObject, time, 0f, UITweener.Method.Linear, null);
                    }
                    return;
                }
            );
        }
    }
}

/// <summary>
/// Holds one handler binding and adds it to the UIEventTrigger or UILongPressEvent list picked by
/// the trigger.
/// </summary>
[Serializable]
public class NGUIEventOrder
{
	public enum Trigger{
		onhoverover, onhoverout, onpress, onrelease, onselect, ondeselect, onclick, ondoubleclick, onlongpress,
	};
	public UIEventTrigger eventtrigger;
	public GameObject gameObject;
	public Trigger trigger;
	public MonoBehaviour monobehav;
	public string funcname;
	
	public NGUIEventOrder(UIEventTrigger e, GameObject g, string t, MonoBehaviour m, string func)
	{
		eventtrigger = e;
		gameObject = g;
		// The name is lowercased before parsing, so any casing of a member name works. A null or
		// unknown name throws.
		trigger = (Trigger)Enum.Parse(typeof(Trigger), t.ToLower());
		monobehav = m;
		funcname = func;
	}

	public List<EventDelegate> Set()
	{
		List<EventDelegate> ev_list = null;
		switch(trigger){
			case Trigger.onhoverover: ev_list = eventtrigger.onHoverOver; break;
			case Trigger.onhoverout: ev_list = eventtrigger.onHoverOut; break;
			case Trigger.onpress: ev_list = eventtrigger.onPress; break;
			case Trigger.onrelease: ev_list = eventtrigger.onRelease; break;
			case Trigger.onselect: ev_list = eventtrigger.onSelect; break;
			case Trigger.ondeselect: ev_list = eventtrigger.onDeselect; break;            
			case Trigger.onclick: ev_list = eventtrigger.onClick; break;
			case Trigger.ondoubleclick: ev_list = eventtrigger.onDoubleClick; break;
			// Long press is not a UIEventTrigger list, so a UILongPressEvent is fetched or added
			// on gameObject.
			case Trigger.onlongpress:
		            var uilpevent = gameObject.GetComponent<UILongPressEvent>();
		            if( uilpevent == null ){
		                uilpevent = gameObject.AddComponent<UILongPressEvent>();
		            }
		            ev_list = uilpevent.onLongPress;
		            break;
			default:
		            var uilpevent2 = gameObject.GetComponent<UILongPressEvent>();
		            if( uilpevent2 == null ){
		                uilpevent2 = gameObject.AddComponent<UILongPressEvent>();
		            }
		            ev_list = uilpevent2.onClick;
		            break;
		}

		// When the player guide is capturing events, its handler is added right after the main
		// handler, so both fire.
		if(ev_list != null){
            ev_list.Add(new EventDelegate(monobehav, funcname));
            if(PlayerGuide.getInstance() && PlayerGuide.getInstance().isEventHack){
    	        ev_list.Add(new EventDelegate(PlayerGuide.getInstance(), PlayerGuide.getInstance().EventHackName));
	        }

		}
		// Returns the list the delegates were added to.
		return ev_list;
	}
}

public class VALVORIAProgress : VALVORIADefault
{

    public override void PostAction()
    {
        base.PostAction();
        // After the base step, the first UILabel in the prefab becomes the progress display of the
        // background frame entity.
        LocationEntityBase<BackGroundFrame>.getInstance().progress_view_object = newpref.GetComponentInChildren<UILabel>();
    }

}

public class VALVORIASystem : VALVORIADefault
{
    public override void PostAction()
    {
        base.PostAction();
		Debug.Log("DontDestroyOnLoad : {0}", new object[]{ parent_transform.gameObject });
        // Keeps the parent object alive across scene loads.
        DontDestroyOnLoad( parent_transform.gameObject );
    }
}
