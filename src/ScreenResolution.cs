/*
 * Applies one of the resolution presets from LoaderSetting and, on the first run, chooses the
 * preset by measuring frame rate. Awake disables all cameras, computes the aspect rect from the
 * starting screen size, then either applies the saved quality index or starts the benchmark
 * coroutine. The benchmark counts slow frames, picks the normal or low-spec preset, calls Set and
 * saves the choice. Set stores the preset in ScreenChangeAction and restarts
 * ScreenChangeCoroutine, which masks the screen (except for the change started from Awake), runs
 * the action, waits, re-enables the cameras and unmasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScreenResolution : SystemBase<ScreenResolution>
{
    public enum checkGraphicPerformanceStep
    {
        None = 0,
        Start = 1,
        Stop = 2,
    }
    
    [Serializable]
    public class Setting
    {
        public int width = 1280;
        public bool fullscreen = true;
        public int framerate = 60;

        public int maximumLOD = 9999;

        [NonSerialized]
        public int towidth;
        [NonSerialized]
        public int toheight;
        [NonSerialized]
        public Rect rect;
        
        /// <summary>
        /// The target size is width scaled by the aspect rect. For example, width 1280 with a 1 x
        /// 0.5625 rect gives 1280x720.
        /// </summary>
        public void setToScreen()
        {
            rect = Instance.aspect;
            towidth = (int)(width * rect.width);
            toheight = (int)(width * rect.height);
        }
    }
    
    /// <summary>標準スクリーンサイズ</summary>
    public static Vector2   start_screen_size;
    /// <summary>アスペクト比</summary>
    public Rect aspect;
    
    /// <summary>
    /// The presets come from LoaderSetting, and current indexes into this list. The list is null
    /// when no LoaderSetting instance exists.
    /// </summary>
    public List<Setting> settings
    {
        get
        {
            return LoaderSetting.instance == null ? null : LoaderSetting.instance.ScreenResolutionSettings;
        }
    }
    
    /// <summary>現在の設定値インデックス</summary>
    public int current;

    public checkGraphicPerformanceStep  autocheck_step;
    
    public APEvent_Lobby_OtherSettings.GraphicQuality autocheck_quality;

    /// <summary>
    /// Stays true from Awake until the first change coroutine finishes. While it is true the
    /// mask-in and camera-off step is skipped, because Awake has already turned the cameras off.
    /// </summary>
    public bool isAwakeSet = false;

    /// <summary>
    /// Holds only the cameras found by the last OffCamera call, since Clear replaces the list each
    /// time. OnCamera re-enables just those.
    /// </summary>
    List<Camera> offCameras = new List<Camera>();

    void Awake()
    {
        isAwakeSet = true;
        OffCamera();

        if (BackGroundFrame.data_other_settings == null)
        {
            Debug.LogWarning("data_other_settings is null");
        }

        if (start_screen_size == Vector2.zero)
        {
            start_screen_size = new Vector2(Screen.width, Screen.height);
        }

        aspect  = AspectUtility.calcScreenAspect(start_screen_size.x, start_screen_size.y);
        
        // The saved graphic_quality is used directly as the preset index. The benchmark stores the
        // GraphicQuality value cast to int.
        current = BackGroundFrame.data_other_settings.graphic_quality;
        
        if(BackGroundFrame.data_other_settings.quality_checked){
            Set(current);
        }else{
            checkGraphicPerformance();
        }
        
    }

    /// <summary>解像度設定</summary>
    public Setting Set(int next)
    {
        current = next;
        Setting tmp	= settings[current];
        
        tmp.setToScreen();

        // The resolution change is deferred into the coroutine so it happens after the mask covers
        // the screen. The lambda captures tmp, so a later Set call replaces the pending change.
        ScreenChangeAction = () =>
        {
            Screen.SetResolution(tmp.towidth, tmp.toheight, tmp.fullscreen ,tmp.framerate);
            
            // FPSごとに描画負荷を下げることができます
            Shader.globalMaximumLOD = tmp.maximumLOD;
            
            Debug.Log("<color=#FFFF00>ScreenResolution Set: {0}\n{1}, {2}, {3}, {4}, {5}</color>", next, tmp.towidth, tmp.toheight, tmp.fullscreen, tmp.framerate, tmp.maximumLOD);
            
        };
        // Stopping by name before starting ensures only one change sequence runs at a time.
        StopCoroutine("ScreenChangeCoroutine");
        StartCoroutine("ScreenChangeCoroutine");
        
        return tmp;
    }

    Action ScreenChangeAction   = () => {};
    
    void OffCamera()
    {
        offCameras.Clear();
        foreach (Camera c in FindObjectsOfType<Camera>())
        {
            offCameras.Add(c);
            c.enabled = false;
        }
    }
    void OnCamera()
    {
        foreach (Camera c in offCameras)
        {
            c.enabled = true;
        }
    }
    IEnumerator ScreenChangeCoroutine()
    {
        Debug.Log("<color=#fff000>call ScreenChangeCoroutine</color>");
        //Xで消失前待機。Yで再設定後待機時間。Zは解放にかかる時間。
        Vector3 times = LoaderSetting.instance.ScreenResolutionTimeSetting;
        // times.x is the wait before the change, times.y the wait after it, and times.z the unmask
        // time. Each wait subtracts Time.deltaTime per frame until the value drops to zero or
        // below.
        var time    = times.x;
        if (!isAwakeSet)
        {
            //初回起動時以外は消失エフェクトをかける
            while (!OneTimeMaskManager.instance)
            {
                yield return true;
            }
            OneTimeMaskManager.InMask(this, times.x);
            while ((time -= Time.deltaTime) > 0f)
            {
                yield return true;
            }
            OffCamera();
            yield return true;
        }
        // The action runs once and is then cleared.
        ScreenChangeAction();
        ScreenChangeAction = null;
        
        time = times.y;
        while ((time -= Time.deltaTime) > 0f)
        {
            yield return true;
        }
        yield return true;
        
        OnCamera();
        OneTimeMaskManager.OutMask(this, times.z);
        time = times.z;
        while ((time -= Time.deltaTime) > 0f)
        {
            yield return true;
        }
        
        isAwakeSet = false;
    }


    [ContextMenu("SetNextMode")]
    public Setting SetNextMode()
    {
        // Wraps around, e.g. with 3 presets, current 2 → 3 → 0.
        current++;

        if( settings.Count <= current){
            current	= 0;
        }
        
        return Set(current);
    }

    [ContextMenu("checkGraphicPerformance")]
    public void checkGraphicPerformance()
    {
        StopCoroutine("_checkGraphicPerformance");
        StartCoroutine("_checkGraphicPerformance");
    }


    IEnumerator _checkGraphicPerformance()
    {
        autocheck_step          = checkGraphicPerformanceStep.Start;
        
        GraphicPerformanceSetting setting   = LoaderSetting.instance.graphicPerformanceSetting;
        
        // The key combines the instance hash and frame count, so overlapping mask requests don't
        // clear each other.
        var muskkey = string.Format("checkGraphicPerformance.{0}.{1}", GetHashCode(), Time.frameCount);
        ScreenMaskController.setActive(true, muskkey);
        
        int checkframe      = setting.checkframe;
        float  check    = 0f;
        int     hit     =  0;
        bool    result  =  false;
        while(true)
        {
            checkframe--;
            // Instant fps from the last frame. Example with checkframe 120, fps_border 30 and
            // fps_under_count 2: any two frames of 1/30 s or longer within 120 frames mark the
            // device low-spec, e.g. deltaTime 0.04 s gives 25 fps, which counts as a hit.
            check = 1f / Time.deltaTime;
            if(setting.fps_border >= check){
            	hit++;
            }
            
            Debug.Log("check quality...\n check:{0}/{1}, hit:{2}/{3}, checktime:{4}/{5}",
                check, setting.fps_border, 
                hit, setting.fps_under_count, 
                checkframe, setting.checkframe
            );
            
            if (hit >= setting.fps_under_count)
            {
            	result  = true;
                break;
            }
            else if (checkframe <= 0)
            {
                break;
            }
            
            yield return true;
        }

        int toindex = 0;
        ParticleController.Priority effect = ParticleController.Priority.Balance;
        if (result)//低スペックの設定にします
        {
            toindex = ( int )LoaderSetting.instance.graphicPerformanceSetting.setting_lowspec.graphic;
            effect  = LoaderSetting.instance.graphicPerformanceSetting.setting_lowspec.effect;
            
            // Only the low-spec path shows a dialog, so only it waits for the message table to
            // load before building localized text.
            while(
                   !LocationEntityBase<BackGroundFrame>.getInstance()
                || LocationEntityBase<BackGroundFrame>.getInstance().Messagetable == null
                || !LocationEntityBase<BackGroundFrame>.getInstance().Messagetable.isLoaded()
            )
            {
                yield return true;
            }
            
            SetSettingMessage(toindex);
        }
        else//高スペックの設定にします
        {
            toindex = ( int )LoaderSetting.instance.graphicPerformanceSetting.setting_normal.graphic;
            effect  = LoaderSetting.instance.graphicPerformanceSetting.setting_normal.effect;
        }

        Set(toindex);
        // Sets quality_checked and saves, so the next Awake applies graphic_quality instead of
        // running the benchmark again.
        if(BackGroundFrame.data_other_settings != null){
            BackGroundFrame.data_other_settings.graphic_quality     =  toindex;
            BackGroundFrame.data_other_settings.effect_priority     = effect;
            BackGroundFrame.data_other_settings.quality_checked     = true;
            BackGroundFrame.SaveOtherSettings();
        }
        
        ScreenMaskController.setActive(false, muskkey);
        autocheck_quality   = (APEvent_Lobby_OtherSettings.GraphicQuality)toindex;
        
        autocheck_step = checkGraphicPerformanceStep.Stop;
        yield break;
    }
    
    
    void SetSettingMessage(int index)
    {
        
        // The GraphicQuality message is a comma-separated list of mode names indexed by preset. An
        // index past the end shows a placeholder instead.
        var msgs    = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ScreenResolution.GraphicQuality")
                        .Split(',');
        
        var mode    = msgs.Length <= index ? "* * * *" : msgs[index];
        
        
        // The formatted message is split on commas, and element 2 becomes the text of the mini
        // button that closes the dialog, so the message needs at least three parts.
        var message = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ScreenResolution.SetSettingMessage", mode)
                        .Split(',');
        
        var dict    = new Dictionary<DialogController.selector, DialogController.Customize>
        {
            { DialogController.selector.mini, new DialogController.Customize() { text = message[2], action = () => {DialogController.setActive(false); } } },
        };

        DialogController.setActive(message, dict, DialogRequestManager.Request.RequestType.message);
        
        Debug.Log("index : {0} / GraphicQuality.Lenght: {1}", index, msgs.Length);
        
    }
}
