/*
 * Drives the lobby options screen. Each control carries this component and is identified by its
 * GameObject name, and its events go to handlers that edit a shared Savedata_OtherSettings, apply
 * it to audio, effects, camera, resolution, nameplates or push tags, and usually store it. All
 * state lives on the Lobby_OtherSettings singleton behind static properties, so every control
 * shares one settings object and one toggle and slider registry keyed by name. Awake registers the
 * control and, for the first one only, loads the save data; Update waits until loading ends and
 * the animation allows it, then SetObjectValues pushes saved values into the control and registers
 * it. Graphic handlers stay inert until that has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class APEvent_Lobby_OtherSettings : APEvent_Lobby_ChildBase
{
    public enum GraphicQuality
    {
        Low,
        Middle,
        High,
    }

    /// <summary>
    /// Getters read the singleton without a check and need it to exist; setters do nothing when it
    /// is missing.
    /// </summary>
    public static Savedata_OtherSettings settings
    {
        get { return LocationEntityBase<Lobby_OtherSettings>.getInstance().settings; }
        set { if (LocationEntityBase<Lobby_OtherSettings>.getInstance()) LocationEntityBase<Lobby_OtherSettings>.getInstance().settings = value; }
    }
    /// <summary>
    /// Shallow copy of settings taken at load time.
    /// </summary>
    public static Savedata_OtherSettings settings_old
    {
        get { return LocationEntityBase<Lobby_OtherSettings>.getInstance().settings_old; }
        set { if (LocationEntityBase<Lobby_OtherSettings>.getInstance()) LocationEntityBase<Lobby_OtherSettings>.getInstance().settings_old = value; }
    }
    public static SaveGame savesetting
    {
        get { return LocationEntityBase<Lobby_OtherSettings>.getInstance().savesetting; }
        set { if (LocationEntityBase<Lobby_OtherSettings>.getInstance()) LocationEntityBase<Lobby_OtherSettings>.getInstance().savesetting = value; }
    }
    /// <summary>
    /// Toggles by GameObject name, filled by SetObjectValues; handlers reach sibling controls here,
    /// and looking up an unregistered name throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, UIToggle> m_toggle_list
    {
        get { return LocationEntityBase<Lobby_OtherSettings>.getInstance().m_toggle_list; }
    }
    public static Dictionary<string, UISlider> m_slider_list
    {
        get { return LocationEntityBase<Lobby_OtherSettings>.getInstance().m_slider_list; }
    }

    private enum SetObjectValuesStep
    {
        Ready,
        Execute,
        Finish
    }

    /// <summary>
    /// Ready until the first Update that finds loading over and the animation stopped, Execute for
    /// exactly one more Update, then Finish for good.
    /// </summary>
    [SerializeField]
    private SetObjectValuesStep objectValuesStep = SetObjectValuesStep.Ready;

    public bool isSetObjectValues { get { return objectValuesStep == SetObjectValuesStep.Finish; } }

    protected override System.Type backState()
    {
        return typeof(LLState_Lobby_Other);
    }

    /// <summary>
    /// True when there is no animator, or when the animator reports isMecanimEnable.
    /// </summary>
    bool isAnimateStop
    {
        get { return !LocationEntityBase<Lobby_OtherSettings>.getInstance().animator || (LocationEntityBase<Lobby_OtherSettings>.getInstance().animator &&
            LocationEntityBase<Lobby_OtherSettings>.getInstance().animator.isMecanimEnable); }
    }

    void Awake()
    {
        // Every control joins the singleton's APEvents list.
        LocationEntityBase<Lobby_OtherSettings>.getInstance().APEvents.Add(this);
        // Only the first control to wake finds savesetting null and loads; later ones reuse the
        // same settings.
        if (savesetting == null)
        {
            savesetting = LocationDefault<BackGroundFrame>.getSaveInstance();
            SaveSetting_Load();
        }
    }

    void Update()
    {
        // SetObjectValues runs once per component, and the Execute step delays isSetObjectValues
        // by one frame after it.
        if (objectValuesStep == SetObjectValuesStep.Ready)
        {
            if (!LoadBase.isLoading() && isAnimateStop)
            {
                objectValuesStep = SetObjectValuesStep.Execute;
                SetObjectValues();
            }
        }
        else if (objectValuesStep == SetObjectValuesStep.Execute)
        {
            objectValuesStep = SetObjectValuesStep.Finish;
        }
    }

	/// <summary>
	/// Replaces the settings with constructor defaults, which also set the push tag to ON, and
	/// stores them at once; settings_old is left as it was.
	/// </summary>
	public static void DataClear()
	{
		settings = new Savedata_OtherSettings();
		savesetting.Store<Savedata_OtherSettings>(settings);
    }

    void Event_Slider_Change_BGM()
    {
        // name is the slider's own object name, so the value comes from the slider that raised the
        // event.
        settings.bgm_volume = m_slider_list[name].value;
        // The paired toggle follows the slider: at 0 it turns off, and a value above 0 turns an
        // off toggle back on, e.g. dragging from 0 to 0.3 sets on_bgm true again. A toggle already
        // on is left alone.
        if (m_slider_list[name].value <= 0)
        {
            m_toggle_list["btn_bgm"].value = false;
            settings.on_bgm = false;
        }
        else if (!m_toggle_list["btn_bgm"].value)
        {
            m_toggle_list["btn_bgm"].value = true;
            settings.on_bgm = true;
        }
        SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.BGM, settings.bgm_volume);
        SaveSetting_Save();
    }
    /// <summary>
    /// Same pattern as the BGM handler, for sound effects and the btn_se toggle.
    /// </summary>
    void Event_Slider_Change_SE()
    {
        settings.se_volume = m_slider_list[name].value;
        if (m_slider_list[name].value <= 0)
        {
            m_toggle_list["btn_se"].value = false;
            settings.on_se = false;
        }
        else if (!m_toggle_list["btn_se"].value)
        {
            m_toggle_list["btn_se"].value = true;
            settings.on_se = true;
        }
        SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.SE, settings.se_volume);
        SaveSetting_Save();
    }
    /// <summary>
    /// Same pattern again, for voice and the btn_voice toggle.
    /// </summary>
    void Event_Slider_Change_VOICE()
    {
        settings.voice_volume = m_slider_list[name].value;
        if (m_slider_list[name].value <= 0)
        {
            m_toggle_list["btn_voice"].value = false;
            settings.on_voice = false;
        }
        else if (!m_toggle_list["btn_voice"].value)
        {
            m_toggle_list["btn_voice"].value = true;
            settings.on_voice = true;
        }
        SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.Voice, settings.voice_volume);
        SaveSetting_Save();
    }

    /// <summary>
    /// Switching on restores the volume from DevelopPlayerSettings.instance.othersettings, not the
    /// last slider position; switching off sets 0. The slider is then moved to match and the volume
    /// applied. The toggle must be registered under name, or the first lookup throws.
    /// </summary>
    void Event_Sound_Switch()
    {
        var toggle = m_toggle_list[name];
        UISlider slider;
        switch (name)
        {
            case "btn_bgm":
                slider = m_slider_list["Slider_bgm"];
                if (toggle.value)
                {
                    settings.bgm_volume = DevelopPlayerSettings.instance.othersettings.bgm_volume;
                }
                else
                {
                    settings.bgm_volume = 0;
                }
                settings.on_bgm = toggle.value;
                slider.value = settings.bgm_volume;
                SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.BGM, settings.bgm_volume);
                break;
            case "btn_se":
                slider = m_slider_list["Slider_se"];
                if (toggle.value)
                {
                    settings.se_volume = DevelopPlayerSettings.instance.othersettings.se_volume;
                }
                else
                {
                    settings.se_volume = 0;
                }
                settings.on_se = toggle.value;
                slider.value = settings.se_volume;
                SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.SE, settings.se_volume);
                break;
            case "btn_voice":
                slider = m_slider_list["Slider_voice"];
                if (toggle.value)
                {
                    settings.voice_volume = DevelopPlayerSettings.instance.othersettings.voice_volume;
                }
                else
                {
                    settings.voice_volume = 0;
                }
                settings.on_voice = toggle.value;
                slider.value = settings.voice_volume;
                SystemBase<AudioManager2>.Instance.SetCustomVolume(AudioManager2.eOptionKind.Voice, settings.voice_volume);
                break;
        }
    }
    /// <summary>
    /// The three effect levels map to Off, Balance and OnAll, matching the btn_effect_low, middle
    /// and high toggles in SetObjectValues; each also resets draw_effect to 0.
    /// </summary>
    void Event_Effect_Off()
    {
        ParticleController.EffectOn(ParticleController.Priority.Off);
        settings.effect_priority = ParticleController.Priority.Off;
        settings.draw_effect = 0;
        SaveSetting_Save();
    }
    void Event_Effect_Middle()
    {
        ParticleController.EffectOn(ParticleController.Priority.Balance);
        settings.effect_priority = ParticleController.Priority.Balance;
        settings.draw_effect = 0;
        SaveSetting_Save();
    }
    void Event_Effect_On()
    {
        ParticleController.EffectOn(ParticleController.Priority.OnAll);
        settings.effect_priority = ParticleController.Priority.OnAll;
        settings.draw_effect = 0;
        SaveSetting_Save();
    }

    /// <summary>
    /// fix_camera and on_camera stay opposite: on gives 0 and true, off gives 1 and false, matching
    /// the constructor defaults of 1 and false.
    /// </summary>
    void Event_Camera_On()
    {
        settings.fix_camera = 0;
        settings.on_camera = true;
        SaveSetting_Save();
    }
    void Event_Camera_Off()
    {
        settings.fix_camera = 1;
        settings.on_camera = false;
        SaveSetting_Save();
    }
    void Event_Graphic_HIGH()
	{
        UIToggle toggle = gameObject.GetComponent<UIToggle>();
        // Ignores events from a toggle being turned off and any event before initialisation has
        // finished.
        if (!toggle || !toggle.value || !isSetObjectValues)
        {
            return;
        }
        // GraphicQuality values double as indexes into ScreenResolutionSettings: Low 0, Middle 1,
        // High 2.
        int index = (int)GraphicQuality.High;

        // Applies only when that index exists; with 2 entries, High (2) fails this test and shows
        // the error dialog, leaving settings unchanged.
        if (LoaderSetting.instance.ScreenResolutionSettings.Count > index)
        {
            settings.graphic_quality = index;
            // Saved before the resolution is applied.
            SaveSetting_Save();
            SystemBase<ScreenResolution>.Instance.Set(index);
        }
        else
        {
            Event_Graphic_Missing(string.Format("設定が変更できませんでした [{0}]", index));
        }
    }
    /// <summary>
    /// Same flow as Event_Graphic_HIGH with index 1.
    /// </summary>
    void Event_Graphic_MIDDLE()
    {
        UIToggle toggle = gameObject.GetComponent<UIToggle>();
        if (!toggle || !toggle.value || !isSetObjectValues)
        {
            return;
        }
        int index = (int)GraphicQuality.Middle;
        if (LoaderSetting.instance.ScreenResolutionSettings.Count > index)
        {
            settings.graphic_quality = index;
            SaveSetting_Save();
            SystemBase<ScreenResolution>.Instance.Set(index);
        }
        else
        {
            Event_Graphic_Missing(string.Format("設定が変更できませんでした [{0}]", index));
        }
    }
    /// <summary>
    /// Same flow as Event_Graphic_HIGH with index 0, which passes whenever the list has any entry.
    /// </summary>
    void Event_Graphic_LOW()
    {
        UIToggle toggle = gameObject.GetComponent<UIToggle>();
        if (!toggle || !toggle.value || !isSetObjectValues)
        {
            return;
        }
        int index = (int)GraphicQuality.Low;
        if (LoaderSetting.instance.ScreenResolutionSettings.Count > index)
        {
            settings.graphic_quality = index;
            SaveSetting_Save();
            SystemBase<ScreenResolution>.Instance.Set(index);
        }
        else
        {
            Event_Graphic_Missing(string.Format("設定が変更できませんでした [{0}]", index));
        }
    }
    /// <summary>
    /// Shows a single-button dialog with a fixed title and the given message; the button only
    /// closes it.
    /// </summary>
    private void Event_Graphic_Missing(string message)
    {
        var select = new Dictionary<DialogController.selector, DialogController.Customize>
        {
            {DialogController.selector.Middle, new DialogController.Customize{text="閉じる",action = () => DialogController.setActive(false)}},
        };
        DialogController.setActive(new[] { "エラー", message }, select, DialogRequestManager.Request.RequestType.message);
    }

    /// <summary>
    /// The stored flag and the live display are set together, then saved.
    /// </summary>
    void Event_Nameplate_On()
    {
        settings.is_disp_name = true;
        ObjectPlayer.ChangeDispNameMode(settings.is_disp_name);
        SaveSetting_Save();
    }

    void Event_Nameplate_Off()
    {
        settings.is_disp_name = false;
        ObjectPlayer.ChangeDispNameMode(settings.is_disp_name);
        SaveSetting_Save();
    }

    /// <summary>
    /// Sets the flag, the GrowthPush tag and a new LoadJsons_GameSetting component carrying "1";
    /// each call adds another component.
    /// </summary>
    void Event_Push_On()
    {
        settings.on_push = true;
        GrowthPush.SetTag("PushNotification", "ON");
        // プッシュ通知の受け取りはサーバーにも伝える
        gameObject.AddComponent<LoadJsons_GameSetting>().push_notification = "1";
        SaveSetting_Save();
    }

    /// <summary>
    /// Mirror of Event_Push_On, carrying "0".
    /// </summary>
    void Event_Push_Off()
    {
        settings.on_push = false;
        GrowthPush.SetTag("PushNotification", "OFF");
        // プッシュ通知の受け取りはサーバーにも伝える
        gameObject.AddComponent<LoadJsons_GameSetting>().push_notification = "0";
        SaveSetting_Save();
    }
    
    /// <summary>
    /// Records the window and its animator on the singleton, where isAnimateStop and
    /// Event_Select_Back_Battle read the animator.
    /// </summary>
    private void Attach_Battle_Window(VALVORIASendMessageTelegram args)
    {
        LocationEntityBase<Lobby_OtherSettings>.getInstance().animator = args.gameObject.GetComponent<ECC_Animator_Controll>();
        LocationEntityBase<Lobby_OtherSettings>.getInstance().battleWindow = args.gameObject;
        Transform obj = args.gameObject.transform.Find("popup_window/scroll_view");
        UIPanel panel = null;
        // The panel stays null when popup_window/scroll_view is absent, and the later refresh
        // checks for that.
        if (obj) panel = obj.GetComponentInChildren<UIPanel>();



        // The animator starts in STOP; a timer watching LoadBase.isLoading() later sets IN.
        if (LocationEntityBase<Lobby_OtherSettings>.getInstance().animator)
        {
            LocationEntityBase<Lobby_OtherSettings>.getInstance().animator.AwakeType = ECC_Animator_Controll.types.STOP;
			LocationEntityBase<Lobby_OtherSettings>.getInstance().animator.setBool(ECC_Animator_Controll.types.STOP);
        }
        args.gameObject.AddComponent<Timer>().setTaskName("check setactive").WaitForCallback(
            () => LoadBase.isLoading(), 0.01f, () =>
                   {
                       if (LocationEntityBase<Lobby_OtherSettings>.getInstance().animator) LocationEntityBase<Lobby_OtherSettings>.getInstance().animator.setBool(ECC_Animator_Controll.types.IN);
                   });

        // The refresh work sits in the condition delegate, which returns true, and the completion
        // delegate is empty.
        args.gameObject.AddComponent<Timer>().setTaskName("Attach_Battle_Window").WaitForCallback(() => {
            Debug.Log("set derty @ {0}",panel);
            if (panel)
            {
                panel.SetDirty();
            }
            return true;
        }, 0.01f, () => { });
    }

    void Event_Select_Back_Battle()
    {
        // Does nothing outside a quest or without an animator.
        if (!LocationEntityBase<Quest>.getInstance())
            return;

        if (LocationEntityBase<Lobby_OtherSettings>.getInstance().animator)
        {
            // Plays OUT and, in its completion callback, removes the singleton's state location
            // from BackGroundFrame.
            LocationEntityBase<Lobby_OtherSettings>.getInstance().animator.setBool(ECC_Animator_Controll.types.OUT, () => LocationEntityBase<BackGroundFrame>.RemoveLocation(
				LocationEntityBase<Lobby_OtherSettings>.getInstance().state), true);
        }
    }

    /// <summary>
    /// Persists the current settings; most handlers call this right after a change.
    /// </summary>
    public static void SaveSetting_Save()
    {
        savesetting.Store<Savedata_OtherSettings>(settings);
    }

    public static void SaveSetting_Load()
    {
        // A missing record gives fresh defaults, which are stored immediately.
        settings = savesetting.Read<Savedata_OtherSettings>();
		if (settings == null)
		{
			settings = new Savedata_OtherSettings();
			SaveSetting_Save();
		}
        // Clone is a MemberwiseClone, so settings_old shares inventry_list and equip_list with
        // settings.
        settings_old = settings.Clone();
    }

    void SetObjectValues()
    {
            // A live control already registered under this name wins and this one is skipped; a
            // destroyed one compares equal to null under Unity's operator and is dropped so this
            // one can take its place.
            if (m_toggle_list.ContainsKey(name))
            {
                if (m_toggle_list[name] != null) return;
                m_toggle_list.Remove(name);
            }
            if (m_slider_list.ContainsKey(name))
            {
                if (m_slider_list[name] != null) return;
                m_slider_list.Remove(name);
            }
            UIToggle toggle = gameObject.GetComponent<UIToggle>();
            UISlider slider = gameObject.GetComponent<UISlider>();
            // Objects with neither control are left alone; every slider is first reset to 0, so
            // one with an unlisted name stays at 0 and unregistered.
            if (slider == null && toggle == null) return;
            if (slider) slider.value = 0;
            // Toggle cases need a UIToggle and slider cases a UISlider on the object. Each on/off
            // pair shows one flag, the off toggle its inverse.
            switch (name)
            {
                case "btn_bgm":
                    toggle.value = settings.on_bgm;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_se":
                    toggle.value = settings.on_se;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_voice":
                    toggle.value = settings.on_voice;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "Slider_bgm":
                    slider.value = settings.bgm_volume;
                    // The change handler is attached only after the saved value is set.
                    slider.onChange.Add(new EventDelegate(this, "Event_Slider_Change_BGM"));
                    if (!m_slider_list.ContainsKey(name)) m_slider_list.Add(name, slider);
                    break;
                case "Slider_se":
                    slider.value = settings.se_volume;
                    slider.onChange.Add(new EventDelegate(this, "Event_Slider_Change_SE"));
                    if (!m_slider_list.ContainsKey(name)) m_slider_list.Add(name, slider);
                    break;
                case "Slider_voice":
                    slider.value = settings.voice_volume;
                    slider.onChange.Add(new EventDelegate(this, "Event_Slider_Change_VOICE"));
                    if (!m_slider_list.ContainsKey(name)) m_slider_list.Add(name, slider);
                    break;
                case "btn_effect_low":
                    toggle.value = settings.effect_priority == ParticleController.Priority.Off;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_effect_middle":
                    toggle.value = settings.effect_priority == ParticleController.Priority.Balance;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_effect_high":
                    toggle.value = settings.effect_priority == ParticleController.Priority.OnAll;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_lp_on":
                    toggle.value = settings.on_push_lp;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_lp_off":
                    toggle.value = !settings.on_push_lp;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_event_on":
                    toggle.value = settings.on_push_event;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_event_off":
                    toggle.value = !settings.on_push_event;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_info_on":
                    toggle.value = settings.on_push_info;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_info_off":
                    toggle.value = !settings.on_push_info;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;

                case "btn_camera_on":
                    toggle.value = settings.on_camera;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_camera_off":
                    toggle.value = !settings.on_camera;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_push_on":
                    toggle.value = settings.on_push;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_push_off":
                    toggle.value = !settings.on_push;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_graphic_low":
                    toggle.value = settings.graphic_quality == (int)GraphicQuality.Low;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_graphic_middle":
                    toggle.value = settings.graphic_quality == (int)GraphicQuality.Middle;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_graphic_high":
                    toggle.value = settings.graphic_quality == (int)GraphicQuality.High;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_nameplate_on":
                    toggle.value = settings.is_disp_name;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
                case "btn_nameplate_off":
                    toggle.value = !settings.is_disp_name;
                    if (!m_toggle_list.ContainsKey(name)) m_toggle_list.Add(name, toggle);
                    break;
            }
    }
}
