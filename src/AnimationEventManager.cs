/*
 * Keeps a single AnimationEventManager component holding a list of animation clips, on the game
 * object returned by LocationEntityBase<Quest>.getInstance(). Instance reuses a component already
 * on that object and adds one only when none exists. OnDestroy always stores the clip list in a
 * static field, and Awake takes it back only when KEEPLINK_NOTUNLOAD is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationEventManager : MonoBehaviour
{
    public List<AnimationClip> clips = new List<AnimationClip>();
    private static AnimationEventManager _manager;

    private static List<AnimationClip> staticClips = new List<AnimationClip>();
    private static GameObject target
    {
        get
        {
            return LocationEntityBase<Quest>.getInstance().gameObject;
        }
    }
    public static AnimationEventManager Instance
    {
        get
        {
            // Detect unspawned
            if (_manager == null)
            {
                AnimationEventManager manager = target.GetComponent<AnimationEventManager>();
                if (manager == null)
                {
                    _manager = target.AddComponent<AnimationEventManager>();
                }
                else
                {
                    _manager = manager;
                }
            }
            return _manager;
        }
    }
    void Awake()
    {
        if (LoaderSetting.instance.setting_AssetBundleLoad.KEEPLINK_NOTUNLOAD)
        {
            // The list object itself is shared, not copied, so the new component holds the same
            // clips the destroyed one had.
            clips = staticClips;
        }
    }
    void OnDestroy()
    {
        staticClips = clips;
    }
}
