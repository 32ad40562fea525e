/*
 * Copies serialized fog, ambient light, flare, halo and skybox values into Unity's global
 * RenderSettings whenever the component is enabled. Awake also calls OnEnable, so on first
 * activation the values are applied twice in a row.
 */
using System;
using UnityEngine;


public class BRINENEX_Unity_RenderSettings : MonoBehaviour
{

    public Unity_RenderSettings setting = new Unity_RenderSettings ();

    void Awake ()
    {
        OnEnable ();
    }

    [ContextMenu("Change Excecute")]
    void OnEnable ()
    {
        // SetFrom stores this component for the log message and returns the same settings object
        // so that Execute can be chained.
        setting.SetFrom (this).Execute ();
    }
}

/// <summary>
/// Holds the values to apply; the double fields are cast to float when applied.
/// </summary>
[Serializable]
public class Unity_RenderSettings
{
    /// <summary>
    /// Not serialized, so it stays null until SetFrom is called at runtime.
    /// </summary>
    [NonSerialized]
    public MonoBehaviour from;
    public Color ambientLight;
    public double flareFadeSpeed;
    public double flareStrength;
    public bool fog;
    public Color fogColor;
    public double fogDensity;
    public double fogEndDistance;
    public FogMode fogMode;
    public double fogStartDistance;
    public double haloStrength;
    public Material skybox;

    public Unity_RenderSettings SetFrom (MonoBehaviour f)
    {
        from = f;
        return this;
    }

    public void Execute ()
    {
        // from is passed as the log call's context object.
        Debug.Log ("fog change execute! at ...{0}", from);
        RenderSettings.ambientLight = ambientLight;
        RenderSettings.flareFadeSpeed = (float)flareFadeSpeed;
        RenderSettings.flareStrength = (float)flareStrength;
        RenderSettings.fog = fog;
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = (float)fogDensity;
        RenderSettings.fogEndDistance = (float)fogEndDistance;
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogStartDistance = (float)fogStartDistance;
        RenderSettings.haloStrength = (float)haloStrength;
        RenderSettings.skybox = skybox;

    }
}
