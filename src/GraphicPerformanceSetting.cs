/*
 * Serializable settings for the start-up frame-rate check in ScreenResolution: how many frames to
 * sample, the fps threshold, how many slow frames mark a device as low-spec, and the graphic and
 * effect quality to apply for each outcome.
 */
using System;
using UnityEngine;


[Serializable]
public class GraphicPerformanceSetting
{
    [Serializable]
    public class Setting
    {
        /// <summary>グラフィック品質</summary>
        public APEvent_Lobby_OtherSettings.GraphicQuality graphic = APEvent_Lobby_OtherSettings.GraphicQuality.Middle;
        /// <summary>エフェクト品質</summary>
        public ParticleController.Priority effect;
    }
   
    /// <summary>プラットフォーム</summary>
    public LoaderSetting_Method.Platforms   patform;
    
    /// <summary>フレームの確認時間</summary>
    public int  checkframe  = 120;
    /// <summary>この数値以下なら</summary>
    public float    fps_border  = 30;
    /// <summary>この回数に達したら低スペックと判断する</summary>
    public int      fps_under_count   = 2;
    
    public Setting  setting_normal  = new Setting();
    public Setting  setting_lowspec = new Setting();
}
