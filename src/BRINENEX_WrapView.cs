/*
 * Runs an endless carousel of children along one axis. Drags move this transform; WrapContent
 * moves any child that drifts more than half the strip's length from the panel centre to the far
 * end, and can pick the child nearest the centre as the new target. While pressed, Update reruns
 * the centre check once the offset from targetPos exceeds itemSize times switchRate; after release
 * it eases toward targetPos. Awake caches the panel and axis and hooks swipe forwarders onto child
 * colliders; Start sorts the children by name, lays them out itemSize apart and picks the first
 * centre.
 */
using System;
using UnityEngine;

public class BRINENEX_WrapView : MonoBehaviour
{


    public enum Movement
    {
        Horizontal,
        Vertical
    }

    public int itemSize = 100;
    public Movement movement;
    /// <summary>
    /// When set, the first drag event of each press is swallowed.
    /// </summary>
    private bool smoothDragStart = true;
    public float returnRatio = 0.1f;
    public float switchRate = 0.15f;
    /// <summary>
    /// Index into mChildren of the child currently centred.
    /// </summary>
    private int nowRecentId;
    private bool mPressed;

    private bool mDragStarted;

    private UIRoot mRoot;
    
    private Transform mTrans;

    UIPanel mPanel;

    bool mHorizontal;

    /// <summary>
    /// Axis mask, (1,0) or (0,1), that zeroes the cross-axis part of a drag.
    /// </summary>
    Vector2 scale;

    BetterList<Transform> mChildren = new BetterList<Transform>();

    [SerializeField]
    public Action<int> onNewCenter;

    /// <summary>
    /// Set while easing back after release; blocks new presses and drags.
    /// </summary>
    bool mPressBrock = false;

    /// <summary>
    /// When set, Press and Drag are ignored entirely.
    /// </summary>
    public bool mBrockTach = false;

    public static int SortByName (Transform a, Transform b)
    {
        return string.Compare (a.name, b.name);
    }

    public static int SortHorizontal (Transform a, Transform b)
    {
        return a.localPosition.x.CompareTo (b.localPosition.x);
    }

    public static int SortVertical (Transform a, Transform b)
    {
        // Arguments are reversed so higher children sort first, matching the downward vertical
        // layout.
        return b.localPosition.y.CompareTo (a.localPosition.y);
    }

    public void Press (bool isPressed)
    {
        if(mBrockTach) return;
        // Cleared on both press and release so that smoothDragStart swallows the first drag of
        // each gesture.
        mDragStarted = false;
        // A new press is refused while easing, but a release still clears mPressed.
        if (isPressed && mPressBrock)
            return;
        mPressed = isPressed;
    }
    
    public void Drag (Vector2 delta)
    {
        if(mBrockTach) return;
        if (mPressBrock)
            return;
        
        if (!mPressed)
            return;
        
        if (smoothDragStart && !mDragStarted) {
            mDragStarted = true;
            return;
        }
        
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

        if (mRoot != null) {
            delta *= mRoot.pixelSizeAdjustment;
        }

        // E.g. a horizontal view turns delta (12,5) into (12,0).
        Vector2 a = Vector2.Scale (delta, scale);
        mTrans.localPosition += (Vector3)a;
    }

    [ContextMenu("Sort Based on Scroll Movement")]
    public void SortBasedOnScrollMovement ()
    {
        // Orders children by their current positions, then lays them out again in that order.
        if (!CachePanel ())
            return;
        mChildren.Clear ();
        for (int i = 0; i < mTrans.childCount; i++) {
            mChildren.Add (mTrans.GetChild (i));
        }
        if (mHorizontal) {
            mChildren.Sort (new BetterList<Transform>.CompareFunc (BRINENEX_WrapView.SortHorizontal));
        } else {
            mChildren.Sort (new BetterList<Transform>.CompareFunc (BRINENEX_WrapView.SortVertical));
        }
        
        ResetChildPositions ();
    }

    [ContextMenu("Sort Alphabetically")]
    public void SortAlphabetically ()
    {
        if (!CachePanel ())
            return;
        mChildren.Clear ();
        for (int i = 0; i < mTrans.childCount; i++) {
            mChildren.Add (mTrans.GetChild (i));
        }
        mChildren.Sort (new BetterList<Transform>.CompareFunc (BRINENEX_WrapView.SortByName));

        
        
        ResetChildPositions ();
    }

    public void WrapContent (bool aCenterCheck)
    {

        // Half the strip length; e.g. 5 items of size 100 give 250, so the strip spans 500.
        float extents = this.itemSize * (float)mChildren.size * 0.5f;
        // Panel corners are brought into this transform's local space so they compare directly
        // with the children's local positions.
        Vector3[] worldCorners = mPanel.worldCorners;
        for (int i = 0; i < 4; i++) {
            Vector3 vector = worldCorners [i];
            vector = mTrans.InverseTransformPoint (vector);
            worldCorners [i] = vector;
        }
        // Panel centre, halfway between the first and third corners.
        Vector3 vector2 = Vector3.Lerp (worldCorners [0], worldCorners [2], 0.5f);
        Vector3 targetCenter = targetPos;
        int newCenterId = nowRecentId;
        float centerLength = float.MaxValue;
        int prevCenterId = newCenterId;

        if (mHorizontal) {
            float min = worldCorners [0].x - (float)this.itemSize;
            float max = worldCorners [2].x + (float)this.itemSize;
            for (int j = 0; j < mChildren.size; j++) {
                Transform t = mChildren [j];
                float distance = t.localPosition.x - vector2.x;
                // A child more than extents behind the centre jumps a full strip length forward;
                // e.g. distance -260 becomes 240.
                if (distance < -extents) {

                    t.localPosition += new Vector3 (extents * 2f, 0f, 0f);
                    distance = t.localPosition.x - vector2.x;
                } else
                if (distance > extents) {

                    t.localPosition -= new Vector3 (extents * 2f, 0f, 0f);
                    distance = t.localPosition.x - vector2.x;
                }
                if (aCenterCheck) {
                    float abs = Mathf.Abs (distance);
                    // The current centre's distance is padded by itemSize, so a neighbour wins as
                    // soon as it is nearer than that; after a drag of 20 with size 100, the
                    // current child scores 120 and the neighbour 80.
                    if (prevCenterId == j)
                        abs += itemSize;
                    if (abs < centerLength) {
                        newCenterId = j;
                        centerLength = abs;
                        // Moving this transform to the negative of the child's position brings
                        // that child to the parent's origin.
                        targetCenter = -t.localPosition;
                    }
                }
            }
        } else {
            float min = worldCorners [0].y - (float)this.itemSize;
            float max = worldCorners [2].y + (float)this.itemSize;
            for (int j = 0; j < mChildren.size; j++) {
                Transform t = mChildren [j];
                float distance = t.localPosition.y - vector2.y;
                if (distance < -extents) {

                    t.localPosition += new Vector3 (0f, extents * 2f, 0f);
                    distance = t.localPosition.y - vector2.y;
                } else
                if (distance > extents) {

                    t.localPosition -= new Vector3 (0f, extents * 2f, 0f);
                    distance = t.localPosition.y - vector2.y;
                }
                if (aCenterCheck) {
                    float abs = Mathf.Abs (distance);
                    if (prevCenterId == j)
                        abs += itemSize;
                    if (abs < centerLength) {
                        newCenterId = j;
                        centerLength = abs;
                        targetCenter = -t.localPosition;
                    }
                }
            }
        }

        targetPos = targetCenter;

        // When the centre changes, the callback fires and the press ends, so one drag moves only
        // one step before easing.
        if (nowRecentId != newCenterId) {
            nowRecentId = newCenterId;
            OnNewCenter (nowRecentId);
            Press (false);
        }
    }

    /// <summary>
    /// Jumps straight to the child without easing; ids that are out of range or already centred are
    /// ignored.
    /// </summary>
    public void SetCenterId (int centerId)
    {
        if (nowRecentId != centerId) {
            if (0 <= centerId && centerId < mChildren.size) {
                nowRecentId = centerId;
                Transform t = mChildren [nowRecentId];
                targetPos = -t.localPosition;
                mTrans.localPosition = targetPos;
                OnNewCenter (nowRecentId);
            }
        }
    }

    public void SetCenterIdReload ()
    {
        // Shifting the stored id makes SetCenterId see a change, so the same child is snapped
        // again and the callback fires again.
        int centerId = nowRecentId;
        nowRecentId++;
        SetCenterId (centerId);
    }

    /// <summary>
    /// The default -1 means the current centre; ids out of range return null.
    /// </summary>
    public Transform GetItemTransform (int id = -1)
    {
        if (id < 0)
            id = nowRecentId;
        if (0 <= id && id < mChildren.size)
            return mChildren [id];
        else
            return null;
    }

    public void SettingSwipeWrapView ()
    {
        // Only colliders on active objects are found; each one gets a forwarder if it lacks one,
        // and all forwarders point at this view.
        BoxCollider[] boxes = gameObject.GetComponentsInChildren<BoxCollider> ();
        foreach(BoxCollider box in boxes) {
            BRINENEX_SwipeWrapView swipe = box.gameObject.GetComponent<BRINENEX_SwipeWrapView> ();
            if (swipe == null) {
                swipe = box.gameObject.AddComponent<BRINENEX_SwipeWrapView>();
            }
            swipe.wrapView = this;
        }

    }

    /// <summary>
    /// Sets the axis mask and direction flag from movement and caches this transform and the parent
    /// panel; it always returns true.
    /// </summary>
    protected bool CachePanel ()
    {
        switch (movement) {
        case Movement.Horizontal:
            scale.x = 1f;
            scale.y = 0f;
            mHorizontal = true;
            break;
        case Movement.Vertical:
            scale.x = 0f;
            scale.y = 1f;
            mHorizontal = false;
            break;
        }
        mTrans = base.transform;
        mPanel = NGUITools.FindInParents<UIPanel> (gameObject);
        return true;
    }

    void Awake ()
    {
        CachePanel ();
        SettingSwipeWrapView ();
        // Starting the target at the current position keeps Update from moving anything before
        // Start picks a centre.
        targetPos = base.transform.localPosition;
    }

    void Start ()
    {
        // Sorting must come first so the centre check sees children laid out in order.
        SortAlphabetically ();
        WrapContent (true);
        mRoot = NGUITools.FindInParents<UIRoot> (gameObject);
    }
   
    /// <summary>
    /// Local position this transform moves toward: the negative of the centred child's position.
    /// </summary>
    Vector3 targetPos = Vector3.zero;
    void Update ()
    {
        float deltaTime = RealTime.deltaTime;
        if (mPressed) {
            // E.g. with itemSize 100 and switchRate 0.15, the centre check runs once the offset
            // exceeds 15 units.
            if (itemSize * switchRate < Vector3.Distance (mTrans.localPosition, targetPos)) {
                WrapContent (true);
            }
        } else { 
            float saaa = Vector3.Distance (mTrans.localPosition, targetPos);

            // Each frame closes returnRatio of the remaining gap, 10% by default;
            // WrapContent(false) keeps wrapping without changing the centre.
            if (1f < saaa) { // 動きがあるとき	
                mPressBrock = true;
                Vector3 vec = Vector3.Lerp (mTrans.localPosition, targetPos, returnRatio);
                mTrans.localPosition = vec;
                WrapContent (false);
            } else if (0 < saaa) {
                mTrans.localPosition = targetPos;
                WrapContent (false);
            }
            
            if (0f <= saaa) {
                mPressBrock = false;
            }
        }
    }

    private void ResetChildPositions ()
    {
        for (int i = 0; i < mChildren.size; i++) {
            Transform t = mChildren [i];
            // Horizontal items go rightward and vertical items downward; e.g. index 3 with size
            // 100 sits at x 300 or y -300.
            t.localPosition = (!mHorizontal) ? new Vector3 (0f, -(float)i * this.itemSize, 0f) : new Vector3 ((float)i * this.itemSize, 0f, 0f);
        }
    }

    private void OnNewCenter (int id)
    {
        if (onNewCenter != null) {
            // The callback is optional and is skipped when nothing is subscribed.
            onNewCenter (id);
        }

    }
}
