/*
 * Rotates a target transform by NGUI drag input. OnDrag chooses the rotation axis from movement
 * and the delta component from dragComponent, scales the delta by the UIRoot pixel adjustment and
 * by speed, and applies it as a local rotation. The target can be assigned directly, or is looked
 * up by name among the children on the first drag where it is still null.
 */
using System;
using UnityEngine;

public class BRINENEX_SwipeRotation : MonoBehaviour
{
    public Movement movement;
    public DragComponent dragComponent = DragComponent.DragX;
    public float speed = 1f;
	public string target_name;
	public Transform target;
    private UIRoot mRoot;

    [ContextMenu ("target change")]
    protected void CacheTransform()
    {
		// The search covers inactive children too, and Array.Find returns the first name match or
		// null, which leaves target null.
		if(!string.IsNullOrEmpty(target_name)){
			Transform[] transforms = gameObject.GetComponentsInChildren<Transform> (true);
    		target = Array.Find<Transform> (transforms, (Transform c) => c.name == target_name);
		}
    }

    void Awake ()
    {
    }

    void Start ()
    {
        mRoot = NGUITools.FindInParents<UIRoot> (gameObject);
    }
    void Update ()
    {

    }

    void OnDrag (Vector2 delta)
    {
        if (enabled && NGUITools.GetActive (gameObject)) {
            // BasedOnDelta lets NGUI drop the click once the touch has moved.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
            
            if (mRoot != null)
                delta *= mRoot.pixelSizeAdjustment;
            
            Vector3 eu = Vector3.up;
            float d = 0f;

            // Horizontal turns about the up axis and Vertical about the right axis.
            switch (movement) {
            case Movement.Horizontal:
                eu = Vector3.up;
                break;
            case Movement.Vertical:
                eu = Vector3.right;
                break;
            }

            switch (dragComponent) {
            case DragComponent.DragX:
                d = delta.x;
                break;
            case DragComponent.DragY:
                d = delta.y;
                break;
            }
            
            if(target == null){
                // The lookup is retried on every drag while no target is found.
                CacheTransform();
            }

            if(target != null){
                Quaternion q = target.localRotation;
                // Multiplying on the right rotates about the target's own axis; e.g. delta.x 10
                // with speed 1 adds 10 degrees.
                target.localRotation = q * Quaternion.AngleAxis(d*speed, eu);
            }


        }
    }

    public enum Movement
    {
        Horizontal,
        Vertical
    }
    
    public enum DragComponent
    {
        DragY,
        DragX
    }
}
