/*
 * Calls ResetPosition on this object's UIScrollView each time it is enabled, unless IsReset was
 * set to false beforehand, which skips exactly one reset.
 */
using UnityEngine;

public class BRINENEX_StartScrollViewReset : MonoBehaviour {

    private bool mIsReset = true;

    public bool IsReset{
        set{
            mIsReset = value;
        }
    }

    void OnEnable() {
        if(mIsReset == false)
        {
            // Re-arming here makes the skip apply to the next enable only.
            mIsReset = true;
            
            return;
        }
        UIScrollView sv = gameObject.transform.GetComponent<UIScrollView>();
        if(sv != null)
        {
            sv.ResetPosition();
        }
    }
}
