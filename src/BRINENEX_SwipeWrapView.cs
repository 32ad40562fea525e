/*
 * Forwards NGUI press and drag events on this collider to the assigned wrap view, while this
 * component is enabled and its GameObject active.
 */
using UnityEngine;

public class BRINENEX_SwipeWrapView : MonoBehaviour
{
    public BRINENEX_WrapView wrapView;

    void OnPress(bool isPressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && wrapView != null) {
            wrapView.Press (isPressed);
        }

    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && wrapView != null) {
            wrapView.Drag(delta);
        }
    }
}
