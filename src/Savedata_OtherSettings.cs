/*
 * Defines the persisted options record and a serializable set of inspector defaults.
 * Savedata_OtherSettings is what the options screen reads, edits and stores; its constructor
 * supplies defaults for a first run or a reset, and Clone makes the shallow copy kept as
 * settings_old.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain serializable group: every flag starts false, the volumes at 1 and graphic_quality at 1.
/// </summary>
[System.Serializable]
public class InspectorOtherSettings
{
    public bool on_push_info = false;
    public bool on_push_event = false;
    public bool on_push_lp = false;

    public bool on_effect = false;
    public bool on_bgm = false;
    public bool on_se = false;
    public bool on_voice = false;
    public bool is_disp_name = false;
    public bool on_push = false;
    public bool on_camera = false;

    public float bgm_volume = 1f;
    public float se_volume = 1f;
    public float voice_volume = 1f;
    public int graphic_quality = 1;
}

/// <summary>
/// Stored and read as a whole by the options screen through SaveGame.
/// </summary>
[System.Serializable]
public class Savedata_OtherSettings : ISavedata
{
    public bool on_push_info;
    public bool on_push_event;
    public bool on_push_lp;

    public bool on_bgm;
    public bool on_se;
    public bool on_voice;
    public bool is_disp_name;
    public ParticleController.Priority effect_priority;
    public bool on_push;
    public bool on_camera;
    public float bgm_volume = 1f;
    public float se_volume = 1f;
    public float voice_volume = 1f;
    public float draw_effect;
    /// <summary>
    /// With on_camera false by default, 1 matches what Event_Camera_Off writes.
    /// </summary>
    public float fix_camera = 1f;
    public bool is_matching;
    public uint matching_id;
    /// <summary>
    /// Left at 0 by the constructor, which is GraphicQuality.Low.
    /// </summary>
    public int graphic_quality;
    public bool quality_checked;
    public int sort_type;
    public int equip_sort_type;
    public List<int> inventry_list;
    public List<int> equip_list;
    public DateTime birthday;
    public bool isSaveBirthday;


    //ちゃんと初期化させないとnull参照出ます
    public Savedata_OtherSettings()
    {
        // The volumes fall back to 1 when DevelopPlayerSettings has no instance or no
        // othersettings; the field initialisers are overwritten here.
        on_se = true;
        on_voice = true;
        on_bgm = true;
        on_push_event = true;
        on_push_info = true;
        on_push_lp = true;
        bgm_volume = (DevelopPlayerSettings.instance && DevelopPlayerSettings.instance.othersettings != null) ? DevelopPlayerSettings.instance.othersettings.bgm_volume : 1f;
        voice_volume = (DevelopPlayerSettings.instance && DevelopPlayerSettings.instance.othersettings != null) ? DevelopPlayerSettings.instance.othersettings.voice_volume : 1f;
        se_volume = (DevelopPlayerSettings.instance && DevelopPlayerSettings.instance.othersettings != null) ? DevelopPlayerSettings.instance.othersettings.se_volume : 1f;
        on_camera = false;
        on_push = true;
        // Building a default also sets the GrowthPush tag to ON, so a reset or a missing save
        // record changes the tag as a side effect.
        GrowthPush.SetTag("PushNotification", "ON");
        is_disp_name = true;
        sort_type = 0;
        equip_sort_type = 0;
        inventry_list = new List<int>();
        equip_list = new List<int>();
        birthday = new DateTime();
        isSaveBirthday = false;
        effect_priority = ParticleController.Priority.OnAll;
    }

    public Savedata_OtherSettings Clone()
    {
        // Shallow copy: value fields are copied, but both lists are shared with the source.
        return (Savedata_OtherSettings)MemberwiseClone();
    }
}
