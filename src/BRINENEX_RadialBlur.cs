/*
 * Applies a radial blur image effect by passing the blur strength and width from setting into a
 * shader material on every rendered frame. Start can start iTween value tweens that call
 * OnUpdateStrength and OnUpdateWidth by name on each step; these write back into setting, which
 * OnRenderImage then reads. The material is created lazily from setting's shader.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class BRINENEX_RadialBlur : MonoBehaviour
{

    [SerializeField]
    private Material rbMaterial;

    [SerializeField]
    private bool isOpenGL;

    [SerializeField]
    private string OpenGL;

    [SerializeField]
    public BlurSetting setting = new BlurSetting ();

    Material GetMaterial ()
    {
        // Created on first use; HideAndDontSave keeps it out of the hierarchy and out of saved
        // scenes.
        if (rbMaterial == null) {
            rbMaterial = new Material (setting.rbShader);
            rbMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
        return rbMaterial;
    }

    [ContextMenu("getDevice")]
    void getDevice() {
        // Records the graphics device version string and whether it starts with "OpenGL"; Start
        // calls it so the flag matches the running device.
        OpenGL = SystemInfo.graphicsDeviceVersion;
        isOpenGL = SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL");
    }

    void Start ()
    {
		if(setting.rbShader == null){
			Debug.LogError("shader missing!", this);
		}
		getDevice();
        // When both moving amounts are zero, no tween is started and the values stay fixed.
        if (setting.movingStrength != 0 || setting.movingWidth != 0) { 
	        if (setting.movingStrength != 0) {
	            float s1 = setting.blurStrength;
	            float s2 = setting.blurStrength + setting.movingStrength;
	            float t = setting.movingInterval;
	            // Strength always ping-pongs; e.g. blurStrength 2.2 and movingStrength 0.8 swing
	            // between 2.2 and 3.0 over movingInterval seconds each way.
	            iTween.ValueTo (gameObject, iTween.Hash ("from", s1, "to", s2, "time", t, "looptype", "pingpong", 
	                "onupdate", "OnUpdateStrength"));
	        }

	        if (setting.movingWidth != 0) {
	            float s1 = setting.blurWidth;
	            float s2 = setting.blurWidth + setting.movingWidth;
	            float t = setting.movingInterval;
	            // Unlike strength, the width tween uses the configured loop type.
	            iTween.LoopType l = setting.looptype;
	            iTween.ValueTo (gameObject, iTween.Hash ("from", s1, "to", s2, "time", t, "looptype", l, 
	                "onupdate", "OnUpdateWidth"));
	        }
        }

    }

    void OnUpdateStrength (float val)
    {
        setting.blurStrength = val;
    }

    void OnUpdateWidth (float val)
    {
        setting.blurWidth = val;
    }

    void OnDestroy ()
    {
        // Removes every iTween component on this GameObject, including ones not started here.
        foreach (iTween tween in gameObject.GetComponents<iTween>()) {
            Destroy (tween);
        }
    }

    void OnRenderImage (RenderTexture source, RenderTexture dest)
    {
        // Both shader values stay 1 unless isOpenGL is set, in which case they receive the source
        // texture's dimensions.
        float height = 1f;
        float width = 1f;
        if (isOpenGL) {
            height = source.width;
            width = source.height;
        }

        GetMaterial ().SetFloat ("_BlurStrength", setting.blurStrength);
        GetMaterial ().SetFloat ("_BlurWidth", setting.blurWidth);
        GetMaterial ().SetFloat ("_iHeight", height);
        GetMaterial ().SetFloat ("_iWidth", width);

        Graphics.Blit (source, dest, GetMaterial ());
    }
}

/// <summary>
/// Tunable values for the blur; movingStrength and movingWidth of zero leave that value unanimated.
/// </summary>
[Serializable]
public class BlurSetting
{
	public Shader rbShader;
    public float blurStrength = 2.2f;
    public float blurWidth = 1f;
    public float movingInterval = 1f;
    public float movingStrength;
    public float movingWidth;
    public iTween.LoopType looptype = iTween.LoopType.pingPong;
}
