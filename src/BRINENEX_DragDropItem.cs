/*
 * Lets an NGUI item be dragged sideways toward a partner item and, when dropped close enough,
 * swaps it into the partner's grid. A drag starts on the first move: child widget depths are
 * raised, the first action runs and a coroutine watches for the touch ID changing. Release either
 * snaps back by repositioning the current grid, or, within mChange_Distance of the partner, moves
 * the item under the other grid, sends mMethod_By_DragDrop to the partner and waits for
 * SetChangeEnd(true) before returning it to its default grid. The release action runs and depths
 * are lowered again after the snap-back or the swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BRINENEX_DragDropItem : UIDragDropItem
{
	public string version = "20150608_001";
    public UIGrid mGrid_Default;
    public UIGrid mGrid_Current;
    public BRINENEX_DragDropItem mItem_Partner;
    /// <summary>
    /// Amount added to each child widget's depth while dragging so the item draws above others,
    /// then subtracted on release.
    /// </summary>
    public int mChange_Depth_value = 100;
    public float mChange_Move_Width = 130;
    /// <summary>
    /// World-space distance to the partner at or under which a release counts as a swap.
    /// </summary>
    public float mChange_Distance = 0.1f;
    public bool mAnimateSmoothly_Release;
    public bool mAnimateSmoothly_WaitBack;
    public bool mChange_End;
    public bool mPossible_to_change;
    public bool mChange_Wait;
    /// <summary>
    /// True from the first move of a drag until it ends; guards against raising depth or starting
    /// the checker twice.
    /// </summary>
    bool mDrag_Controll;
    public string mChange_Name_Front = "front";
    public string mChange_Name_Rear = "rear";
    public string mMethod_By_DragDrop = string.Empty;
    System.Action mDragDropFirstAction;
    System.Action mDragDropReleaseAction;
    IEnumerator mDragChecker;
    protected override void OnDragDropMove(Vector3 delta)
    {
        // When the NGUI camera is off, the touch ID is reset to int.MinValue and the collider
        // re-enabled; the release action runs only if a drag had begun.
        if (!ObjectCamera.NGUICamera.enabled)
        {
            mTouchID = int.MinValue;
            mCollider.enabled = true;
            if (mDragDropReleaseAction != null && mDrag_Controll)
            {
                mDragDropReleaseAction();
            }
            return;
        }
        if (!mPossible_to_change) return;
        // Without an active partner the item does not move at all.
        if ((mItem_Partner == null) || !mItem_Partner.gameObject.activeSelf)
            return;
        if (!mDrag_Controll)
        {
            mDrag_Controll = true;
            this.ChangeDepth(mDrag_Controll);
            mGrid_Current.animateSmoothly = mAnimateSmoothly_WaitBack;
            if (mDragDropFirstAction != null)
            {
                mDragDropFirstAction();
            }
            mDragChecker = this.CheckCorutine();
            StartCoroutine(mDragChecker);
        }
        // Vertical motion is discarded so the item only slides horizontally.
        delta.y = 0;
        mTrans.localPosition += delta;
        // Front grid clamps x to [0, mChange_Move_Width], rear grid to [-mChange_Move_Width, 0];
        // with 130 an x of 150 becomes 130. The clamp keeps the current y and z.
        if (mGrid_Current.name.Contains(mChange_Name_Front))
        {
            if (mTrans.localPosition.x > mChange_Move_Width)
            {
                delta = new Vector3(mChange_Move_Width, mTrans.localPosition.y, mTrans.localPosition.z);
                mTrans.localPosition = delta;
            }
            else if (mTrans.localPosition.x < 0)
            {
                delta = new Vector3(0, mTrans.localPosition.y, mTrans.localPosition.z);
                mTrans.localPosition = delta;
            }
        }
        else if (mGrid_Current.name.Contains(mChange_Name_Rear))
        {
            if (mTrans.localPosition.x < -mChange_Move_Width)
            {
                delta = new Vector3(-mChange_Move_Width, mTrans.localPosition.y, mTrans.localPosition.z);
                mTrans.localPosition = delta;
            }
            else if (mTrans.localPosition.x > 0)
            {
                delta = new Vector3(0, mTrans.localPosition.y, mTrans.localPosition.z);
                mTrans.localPosition = delta;
            }
        }
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        if (!mPossible_to_change)
        {
            mCollider.enabled = true;
            return;
        }
        // A missing partner or default grid ends the drag without a swap, stopping the checker and
        // restoring depth.
        if ((mItem_Partner == null) || !mItem_Partner.gameObject.activeSelf || (mGrid_Default == null) || (mItem_Partner.mGrid_Default == null))
        {
            mCollider.enabled = true;
            if (mDragChecker != null)
            {
                StopCoroutine(mDragChecker);
                mDragChecker = null;
            }
            if (mDrag_Controll)
            {
                if (mDragDropReleaseAction != null)
                {
                    mDragDropReleaseAction();
                }
                mDrag_Controll = false;
                this.ChangeDepth(mDrag_Controll);
            }
            return;
        }
        if (mDragChecker != null)
        {
            StopCoroutine(mDragChecker);
            mDragChecker = null;
        }
        // Compares world positions, so mChange_Distance is in world units.
        if (Vector3.Distance(mTrans.position, mItem_Partner.mTrans.position) <= mChange_Distance)
        {
            // With mChange_Wait set, the item keeps its current parent and position and only the
            // coroutine runs.
            if (!mChange_Wait)
            {
                this.mGrid_Current.animateSmoothly = mAnimateSmoothly_Release;
                // Swap target: from its default grid the item moves to the partner's default grid,
                // and from the partner's grid back to its own; any other grid is kept.
                if (mGrid_Current.Equals(mGrid_Default))
                    mGrid_Current = mItem_Partner.mGrid_Default;
                else if (mGrid_Current.Equals(mItem_Partner.mGrid_Default))
                    mGrid_Current = mGrid_Default;
                transform.parent = mGrid_Current.transform;
                transform.position = mItem_Partner.transform.position;
            }
            // Both colliders are re-enabled at once, while the release action and depth restore
            // wait in ChangeObjectCorutine.
            StartCoroutine(this.ChangeObjectCorutine());
            mItem_Partner.mCollider.enabled = true;
            mCollider.enabled = true;
        }
        else
        {
            // Too far from the partner: repositioning the grid puts the item back in its slot.
            mGrid_Current.repositionNow = true;
            mCollider.enabled = true;
            if (mDragDropReleaseAction != null)
            {
                mDragDropReleaseAction();
            }
            if (mDrag_Controll)
            {
                mDrag_Controll = false;
                this.ChangeDepth(mDrag_Controll);
            }
        }
    }
    void ChangeDepth(bool is_up)
    {
        // With the default 100, a widget at depth 5 goes to 105 when raised and back to 5 when
        // lowered; lowering subtracts from any widget at or above the offset.
        var widget_list = GetComponentsInChildren<UIWidget>();
        foreach (var widget in widget_list)
        {
            if (widget == null) continue;
            if (is_up && widget.depth < mChange_Depth_value)
            {
                widget.depth += mChange_Depth_value;
            }
            else if (widget.depth >= mChange_Depth_value)
            {
                widget.depth -= mChange_Depth_value;
            }
        }
    }
    public void SetMethodByDragDrop(string method)
    {
        mMethod_By_DragDrop = method;
    }
    void CallMethodByDragDrop()
    {
        if (string.IsNullOrEmpty(mMethod_By_DragDrop))
            return;
        // DontRequireReceiver lets the message reach a partner that has no matching method without
        // an error.
        mItem_Partner.gameObject.SendMessage(mMethod_By_DragDrop, SendMessageOptions.DontRequireReceiver);
    }
    IEnumerator ChangeObjectCorutine()
    {
        // Waits one frame before messaging the partner, then polls each frame until mChange_End is
        // true; nothing here sets it back to false.
        yield return true;
        this.CallMethodByDragDrop();
        while (!mChange_End)
        {
            yield return true;
        }
        // The item returns to its default grid afterwards, whichever grid it had moved into.
        mGrid_Current = mGrid_Default;
        transform.parent = mGrid_Current.transform;
        this.mGrid_Current.animateSmoothly = mAnimateSmoothly_Release;
        mGrid_Current.repositionNow = true;
        if (mDragDropReleaseAction != null)
        {
            mDragDropReleaseAction();
        }
        if (mDrag_Controll)
        {
            mDrag_Controll = false;
            this.ChangeDepth(mDrag_Controll);
        }
    }
    IEnumerator CheckCorutine()
    {
        while (mDrag_Controll)
        {
            yield return true;
            // A change in UICamera.currentTouchID is treated as the touch ending, and the release
            // runs with no surface.
            if (!mTouchID.Equals(UICamera.currentTouchID))
            {
                this.OnDragDropRelease(null);
                break;
            }
        }
        mDragChecker = null;
    }
    public void SetDragDropFirstAction(System.Action action)
    {
        mDragDropFirstAction = action;
    }
    public void SetDragDropReleaseAction(System.Action action)
    {
        mDragDropReleaseAction = action;
    }
    public void SetChangeEnd(bool is_end)
    {
        mChange_End = is_end;
    }
    public void SetPossibleToChange(bool is_possible)
    {
        mPossible_to_change = is_possible;
    }
    public void SetChangeWait(bool is_wait)
    {
        mChange_Wait = is_wait;
    }
}
