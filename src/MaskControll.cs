/*
 * Shows a sprite mask that fades in to full alpha or out to zero with NGUI's TweenAlpha. A fade
 * time above zero starts a tween and runs the caller's delegate when it ends. Zero or a negative
 * time sets the alpha at once and runs the delegate immediately. Fading out also destroys the
 * mask's GameObject.
 */
using UnityEngine;

//===========================================================================
/// <summary>
/// MaskControll.
/// </summary>
//===========================================================================
public class MaskControll : UIControllBase {
    UIPanel panelMask;
    UISprite spriteMask;

    public void InMask(float fade_time, EventDelegate onFinish = null)
    {
        if (0 < fade_time)
        {
            if (spriteMask != null)
            {
                // Alpha is reset to 0 so the tween always starts from fully transparent.
                spriteMask.alpha = 0f;
            }
            TweenAlpha tw = TweenAlpha.Begin(spriteMask.gameObject, fade_time, 1f);
            if (onFinish != null)
            {
                tw.SetOnFinished(onFinish);
            }
        }
        else
        {
            if (spriteMask != null)
            {
                spriteMask.alpha = 1f;
            }
            if (onFinish != null)
            {
                onFinish.Execute();
            }
        }
    }
    public void OutMask(float fade_time, EventDelegate onFinish = null)
    {
        if (0 < fade_time)
        {
            if (spriteMask != null)
            {
                spriteMask.alpha = 1f;
            }
            TweenAlpha tw = TweenAlpha.Begin(spriteMask.gameObject, fade_time, 0f);
            // SetOnFinished replaces any existing callbacks with FinishOutTween, and AddOnFinished
            // then adds the caller's delegate after it. Unity's Destroy is deferred until the end
            // of the frame, so that delegate still runs.
            tw.SetOnFinished(new EventDelegate(this, "FinishOutTween"));
            if (onFinish != null)
            {
                tw.AddOnFinished(onFinish);
            }
        }
        else
        {
            if (spriteMask != null)
            {
                spriteMask.alpha = 0f;
            }
            if (onFinish != null)
            {
                // In the instant path, the caller's delegate runs before the mask is destroyed.
                onFinish.Execute();
            }
            FinishOutTween();
        }
    }
    /// <summary>
    /// The colour is applied before the fade, and its alpha is then overwritten by the fade's start
    /// value.
    /// </summary>
    public void InMask(float fade_time, Color colorMask, EventDelegate onFinish = null) {
        if (spriteMask != null)
        {
            spriteMask.color = colorMask;
        }
        InMask(fade_time, onFinish);
    }
    public void OutMask(float fade_time, Color colorMask, EventDelegate onFinish = null) 
    {
        if (spriteMask != null)
        {
            spriteMask.color = colorMask;
        }
        OutMask(fade_time, onFinish);
    }

    void FinishOutTween()
    {
        Destroy(gameObject);
    }

    protected override void awakeControll()
    {
        panelMask = GetComponentInChildren<UIPanel>();
        spriteMask = GetComponentInChildren<UISprite>();
    }

    protected override void startControll()
    {
    }

    protected override void updateControll()
    {
    }

    protected override void destroyControll() 
    {
    }
}
